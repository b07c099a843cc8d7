using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;

namespace SeelWorks.MPCHC
{
	/// <summary>
	/// MPC-HC's load states, in the order its STATE notification numbers them; PlaylistOpened is
	/// the controller's own, raised once a new playlist (and the tracks of what plays) has arrived.
	/// </summary>
	public enum AppStates { Closed, Loading, Loaded, Closing, Failing, PlaylistOpened }

	/// <summary>
	/// MPC-HC's play modes, in the order its PLAYMODE notification numbers them.
	/// </summary>
	public enum MediaStates { Playing, Paused, Stopped }

	/// <summary>
	/// Remote-controls MPC-HC through its slave-mode API: WM_COPYDATA messages between a hidden
	/// window of ours and the player's window.
	/// </summary>
	public class MPCHCController
	{
		#region Delegates and event arguments

		public delegate void AppEventHandler(object sender, AppEventArgs e);
		public delegate void AppStateChangedEventHandler(object sender, AppStateChangedEventArgs e);
		public delegate void MediaNowPlayingInfoEventHandler(object sender, MediaNowPlayingInfoEventArgs e);
		public delegate void MediaPlayStateChangedEventHandler(object sender, MediaPlayStateChangedEventArgs e);
		public delegate void MediaPositionEventHandler(object sender, MediaPositionEventArgs e);

		public class AppEventArgs : EventArgs { }

		public class AppStateChangedEventArgs : EventArgs
		{
			public readonly AppStates State;
			public AppStateChangedEventArgs(AppStates state) { State = state; }
		}

		public class MediaNowPlayingInfoEventArgs : EventArgs { }

		public class MediaPlayStateChangedEventArgs : EventArgs
		{
			public readonly MediaStates State;
			public MediaPlayStateChangedEventArgs(MediaStates state) { State = state; }
		}

		public class MediaPositionEventArgs : EventArgs
		{
			public readonly TimeSpan Position;
			public MediaPositionEventArgs(TimeSpan position) { Position = position; }
		}

		#endregion

		#region Events

		public event AppEventHandler AppConnected;
		public event EventHandler AppExited;
		public event AppStateChangedEventHandler AppStateChanged;
		public event MediaNowPlayingInfoEventHandler MediaNowPlayingInfo;
		public event MediaPlayStateChangedEventHandler MediaPlayStateChanged;
		public event MediaPositionEventHandler MediaPositionInfo;

		#endregion

		#region MPC-HC API

		// Player -> host.
		private const uint CMD_CONNECT = 0x50000000;
		private const uint CMD_STATE = 0x50000001;
		private const uint CMD_PLAYMODE = 0x50000002;
		private const uint CMD_NOWPLAYING = 0x50000003;
		private const uint CMD_LISTSUBTITLETRACKS = 0x50000004;
		private const uint CMD_LISTAUDIOTRACKS = 0x50000005;
		private const uint CMD_PLAYLIST = 0x50000006;
		private const uint CMD_CURRENTPOSITION = 0x50000007;
		private const uint CMD_NOTIFYSEEK = 0x50000008;
		private const uint CMD_DISCONNECT = 0x5000000B;

		// Host -> player.
		private const uint CMD_OPENFILE = 0xA0000000;
		private const uint CMD_STOP = 0xA0000001;
		private const uint CMD_PLAY = 0xA0000004;
		private const uint CMD_PAUSE = 0xA0000005;
		internal const uint CMD_ADDTOPLAYLIST = 0xA0001000;
		internal const uint CMD_CLEARPLAYLIST = 0xA0001001;
		internal const uint CMD_STARTPLAYLIST = 0xA0001002;
		internal const uint CMD_REMOVEFROMPLAYLIST = 0xA0001003;
		internal const uint CMD_SETINDEXPLAYLIST = 0xA0002003;
		internal const uint CMD_SETAUDIOTRACK = 0xA0002004;
		internal const uint CMD_SETSUBTITLETRACK = 0xA0002005;
		private const uint CMD_GETSUBTITLETRACKS = 0xA0003000;
		private const uint CMD_GETAUDIOTRACKS = 0xA0003001;
		private const uint CMD_GETPLAYLIST = 0xA0003003;
		private const uint CMD_GETCURRENTPOSITION = 0xA0003004;
		private const uint CMD_JUMPFORWARDMED = 0xA0004001;
		private const uint CMD_JUMPBACKWARDMED = 0xA0004002;
		private const uint CMD_CLOSEAPP = 0xA0004006;

		private const int WM_COPYDATA = 0x004A;

		[StructLayout(LayoutKind.Sequential)]
		private struct COPYDATASTRUCT
		{
			public IntPtr dwData;
			public int cbData;
			public IntPtr lpData;
		}

		[DllImport("user32.dll", CharSet = CharSet.Unicode)]
		private static extern IntPtr SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, ref COPYDATASTRUCT lParam);

		#endregion

		#region Locals

		private MessageWindow _window;					// Our hidden window; the player sends to it.
		private IntPtr _player = IntPtr.Zero;			// The player's window once CONNECT came; zero otherwise.
		private System.Windows.Forms.Timer _positionTimer = new System.Windows.Forms.Timer();
		private MediaStates _playState = MediaStates.Stopped;
		private int _position;
		private MediaItem _nowPlaying = new MediaItem("", "", "", "", 0);
		// Created once and refilled in place: callers may key their own state by these objects.
		private MediaPlaylist _playlist;
		private MediaList _audioTracks;
		private MediaList _subtitleTracks;

		#endregion

		#region Initialization

		public MPCHCController()
		{
			_window = new MessageWindow(this);
			_playlist = new MediaPlaylist(this);
			_audioTracks = new MediaList(this, CMD_SETAUDIOTRACK, 0);			// Audio always plays some track.
			_subtitleTracks = new MediaList(this, CMD_SETSUBTITLETRACK, -1);	// -1 turns subtitles off.
			// MPC-HC only tells the position when asked, so ask a few times a second while connected.
			_positionTimer.Interval = 250;
			_positionTimer.Tick += delegate { Send(CMD_GETCURRENTPOSITION, ""); };
		}

		#endregion

		#region Application

		/// <summary>
		/// Starts MPC-HC in slave mode and waits until it connects; returns at once when connected.
		/// </summary>
		public void AppRun()
		{
			if (_player != IntPtr.Zero)
				return;

			string exePath;
			using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\MPC-HC\MPC-HC"))
				exePath = key == null ? null : key.GetValue("ExePath") as string;
			if (string.IsNullOrEmpty(exePath))
				throw new InvalidOperationException("MPC-HC is not installed: the registry holds no ExePath.");

			Process.Start(exePath, "/slave " + _window.Handle.ToInt64());

			// The player's CONNECT arrives as a window message, so keep pumping until it does.
			DateTime giveUp = DateTime.Now.AddSeconds(10);
			while (_player == IntPtr.Zero)
			{
				if (DateTime.Now > giveUp)
					throw new TimeoutException("MPC-HC did not connect within 10 seconds.");
				Application.DoEvents();
				Thread.Sleep(10);
			}
		}

		/// <summary>
		/// Asks MPC-HC to exit; does nothing when not connected, as Send sends nothing then.
		/// AppExited follows when it has.
		/// </summary>
		public void AppExit()
		{
			Send(CMD_CLOSEAPP, "");
		}

		#endregion

		#region Media

		public MediaStates MediaPlayState
		{
			get { return _playState; }
			set
			{
				if (value == MediaStates.Playing)
					Send(CMD_PLAY, "");
				else if (value == MediaStates.Paused)
					Send(CMD_PAUSE, "");
				else
					Send(CMD_STOP, "");
			}
		}

		/// <summary>
		/// The playback position in whole seconds, as last told by MPC-HC.
		/// </summary>
		public int MediaPosition
		{
			get { return _position; }
		}

		public MediaItem MediaNowPlaying
		{
			get { return _nowPlaying; }
		}

		public MediaPlaylist MediaPlaylist
		{
			get { return _playlist; }
		}

		public MediaList MediaAudioTracks
		{
			get { return _audioTracks; }
		}

		public MediaList MediaSubtitleTracks
		{
			get { return _subtitleTracks; }
		}

		/// <summary>
		/// Opens a file; MPC-HC makes the playlist that one file and starts playing it.
		/// </summary>
		public void MediaOpen(string path)
		{
			Send(CMD_OPENFILE, Escape(path));
		}

		public void MediaSkipForward()
		{
			Send(CMD_JUMPFORWARDMED, "");
		}

		public void MediaSkipBackward()
		{
			Send(CMD_JUMPBACKWARDMED, "");
		}

		#endregion

		#region Messaging

		/// <summary>
		/// Sends one command to the player: a null-terminated UTF-16 string in a WM_COPYDATA.
		/// </summary>
		internal void Send(uint command, string text)
		{
			if (_player == IntPtr.Zero)
				return;
			byte[] bytes = Encoding.Unicode.GetBytes(text + "\0");
			GCHandle pinned = GCHandle.Alloc(bytes, GCHandleType.Pinned);
			try
			{
				COPYDATASTRUCT data = new COPYDATASTRUCT();
				data.dwData = new IntPtr(command);
				data.cbData = bytes.Length;
				data.lpData = pinned.AddrOfPinnedObject();
				SendMessage(_player, WM_COPYDATA, _window.Handle, ref data);
			}
			finally
			{
				pinned.Free();
			}
		}

		/// <summary>
		/// Writes a value so that a '|' in it is not taken for a separator.
		/// </summary>
		internal static string Escape(string value)
		{
			return value.Replace("|", "\\|");
		}

		/// <summary>
		/// Splits a message's parameters on '|', turning each escaped "\|" back into '|'.
		/// </summary>
		internal static string[] Split(string text)
		{
			List<string> parts = new List<string>();
			StringBuilder part = new StringBuilder();
			for (int i = 0; i < text.Length; i++)
			{
				if (text[i] == '\\' && i + 1 < text.Length && text[i + 1] == '|')
					part.Append(text[++i]);
				else if (text[i] == '|')
				{
					parts.Add(part.ToString());
					part.Length = 0;
				}
				else
					part.Append(text[i]);
			}
			parts.Add(part.ToString());
			return parts.ToArray();
		}

		/// <summary>
		/// Handles one message from the player. Answers come in whenever the player sends them, so
		/// each one updates the state it carries and raises its own event.
		/// </summary>
		private void _Received(uint command, string text)
		{
			string[] args = Split(text);
			switch (command)
			{
				case CMD_CONNECT:
					_player = new IntPtr(long.Parse(text));
					_positionTimer.Start();
					if (AppConnected != null)
						AppConnected(this, new AppEventArgs());
					break;
				case CMD_DISCONNECT:
					_player = IntPtr.Zero;
					_positionTimer.Stop();
					if (AppExited != null)
						AppExited(this, EventArgs.Empty);
					break;
				case CMD_STATE:
					_RaiseAppStateChanged((AppStates)int.Parse(text));
					break;
				case CMD_PLAYMODE:
					_playState = (MediaStates)int.Parse(text);
					if (MediaPlayStateChanged != null)
						MediaPlayStateChanged(this, new MediaPlayStateChangedEventArgs(_playState));
					break;
				case CMD_NOWPLAYING:
					_nowPlaying = new MediaItem(args[0], args[1], args[2], args[3], _Seconds(args[4]));
					if (MediaNowPlayingInfo != null)
						MediaNowPlayingInfo(this, new MediaNowPlayingInfoEventArgs());
					// What plays has changed, so its tracks and the playlist may have too.
					Send(CMD_GETAUDIOTRACKS, "");
					Send(CMD_GETSUBTITLETRACKS, "");
					Send(CMD_GETPLAYLIST, "");
					break;
				case CMD_LISTAUDIOTRACKS:
					_audioTracks.Fill(args);
					break;
				case CMD_LISTSUBTITLETRACKS:
					_subtitleTracks.Fill(args);
					break;
				case CMD_PLAYLIST:
					// Asked for last, after the tracks: everything a PlaylistOpened handler reads is here now.
					_playlist.Fill(args);
					_RaiseAppStateChanged(AppStates.PlaylistOpened);
					break;
				case CMD_CURRENTPOSITION:
				case CMD_NOTIFYSEEK:
					_position = _Seconds(text);
					if (MediaPositionInfo != null)
						MediaPositionInfo(this, new MediaPositionEventArgs(new TimeSpan(0, 0, _position)));
					break;
			}
		}

		private void _RaiseAppStateChanged(AppStates state)
		{
			if (AppStateChanged != null)
				AppStateChanged(this, new AppStateChangedEventArgs(state));
		}

		/// <summary>
		/// MPC-HC writes seconds with a fraction; the controller keeps whole seconds.
		/// </summary>
		private static int _Seconds(string text)
		{
			return (int)double.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// The hidden window that receives the player's WM_COPYDATA messages.
		/// </summary>
		private class MessageWindow : NativeWindow
		{
			private MPCHCController _owner;

			public MessageWindow(MPCHCController owner)
			{
				_owner = owner;
				CreateParams cp = new CreateParams();
				cp.Caption = "SeelWorks.MPCHC";
				CreateHandle(cp);
			}

			protected override void WndProc(ref Message m)
			{
				if (m.Msg == WM_COPYDATA)
				{
					COPYDATASTRUCT data = (COPYDATASTRUCT)Marshal.PtrToStructure(m.LParam, typeof(COPYDATASTRUCT));
					// cbData counts the closing NUL.
					string text = Marshal.PtrToStringUni(data.lpData, Math.Max(data.cbData / 2 - 1, 0));
					_owner._Received((uint)data.dwData.ToInt64(), text);
					m.Result = IntPtr.Zero;
				}
				else
					base.WndProc(ref m);
			}
		}

		#endregion
	}
}
