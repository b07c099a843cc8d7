// A stand-in for MPC-HC's slave mode (not MPC-HC's code): a small window that answers the
// commands the controller sends, as MPC-HC does, so the sample can be tried and tested where
// MPC-HC can't run. It plays nothing: it only keeps a playlist, the tracks found beside a file,
// a play mode and a position that a timer moves, and tells the host about them.
//
// mpc-hc.exe /regall         writes what installing MPC-HC writes to the registry, then exits.
// mpc-hc.exe /slave <hwnd>   connects to that host window and answers it until told to close.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Microsoft.Win32;

public class MpcHc : Form
{
	#region MPC-HC API

	const uint CONNECT = 0x50000000, STATE = 0x50000001, PLAYMODE = 0x50000002, NOWPLAYING = 0x50000003,
		LISTSUBTITLETRACKS = 0x50000004, LISTAUDIOTRACKS = 0x50000005, PLAYLIST = 0x50000006,
		CURRENTPOSITION = 0x50000007, NOTIFYSEEK = 0x50000008, NOTIFYENDOFSTREAM = 0x50000009,
		DISCONNECT = 0x5000000B;
	const uint OPENFILE = 0xA0000000, STOP = 0xA0000001, PLAY = 0xA0000004, PAUSE = 0xA0000005,
		ADDTOPLAYLIST = 0xA0001000, CLEARPLAYLIST = 0xA0001001, STARTPLAYLIST = 0xA0001002,
		REMOVEFROMPLAYLIST = 0xA0001003, SETINDEXPLAYLIST = 0xA0002003, SETAUDIOTRACK = 0xA0002004,
		SETSUBTITLETRACK = 0xA0002005, GETSUBTITLETRACKS = 0xA0003000, GETAUDIOTRACKS = 0xA0003001,
		GETPLAYLIST = 0xA0003003, GETCURRENTPOSITION = 0xA0003004, JUMPFORWARDMED = 0xA0004001,
		JUMPBACKWARDMED = 0xA0004002, CLOSEAPP = 0xA0004006;
	const int WM_COPYDATA = 0x004A;
	const int JUMP = 5;									// MPC-HC's medium jump, in seconds.

	[StructLayout(LayoutKind.Sequential)]
	struct COPYDATASTRUCT
	{
		public IntPtr dwData;
		public int cbData;
		public IntPtr lpData;
	}

	[DllImport("user32.dll", CharSet = CharSet.Unicode)]
	static extern IntPtr SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, ref COPYDATASTRUCT lParam);

	#endregion

	#region Locals

	IntPtr _host;
	List<string> _playlist = new List<string>();
	int _active = -1;									// The playlist's active item; -1 none.
	string _file;										// What is open; null before the first file.
	int _duration;										// Seconds; 0 when unknown.
	int _position;
	int _mode = 2;										// PLAYMODE: 0 play, 1 pause, 2 stop.
	List<string> _audio = new List<string>(), _subtitles = new List<string>();
	int _audioIndex, _subtitleIndex = -1;
	Label _status = new Label();
	Timer _clock = new Timer();

	#endregion

	#region Start

	[STAThread]
	static void Main(string[] args)
	{
		Register();
		if (args.Length == 2 && args[0] == "/slave")
			Application.Run(new MpcHc(new IntPtr(long.Parse(args[1]))));
	}

	/// <summary>
	/// Writes the player's path and the formats it plays, where MPC-HC keeps them. MPC-HC lists
	/// rar among its formats too.
	/// </summary>
	static void Register()
	{
		using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\MPC-HC\MPC-HC"))
		{
			key.SetValue("ExePath", Assembly.GetExecutingAssembly().Location);
			using (RegistryKey formats = key.CreateSubKey("FileFormats"))
			{
				formats.SetValue("avi", "avi\\0");
				formats.SetValue("mpeg", "mpg mpeg mpe\\0");
				formats.SetValue("matroska", "mkv mka\\0");
				formats.SetValue("mp4", "mp4 m4v\\0");
				formats.SetValue("mp3", "mp3\\0");
				formats.SetValue("wav", "wav\\0");
				formats.SetValue("ogg", "ogg oga\\0");
				formats.SetValue("rar", "rar\\0");
			}
		}
	}

	MpcHc(IntPtr host)
	{
		_host = host;
		Text = "MPC-HC stand-in (slave mode)";
		ClientSize = new Size(360, 110);
		_status.Dock = DockStyle.Fill;
		Controls.Add(_status);
		_clock.Interval = 1000;
		_clock.Tick += delegate { Tick(); };
		_clock.Start();
		FormClosed += delegate { Send(DISCONNECT, ""); };
		Show();
		Send(CONNECT, Handle.ToInt64().ToString());
		ShowStatus();
	}

	#endregion

	#region Commands

	protected override void WndProc(ref Message m)
	{
		if (m.Msg != WM_COPYDATA)
		{
			base.WndProc(ref m);
			return;
		}
		COPYDATASTRUCT data = (COPYDATASTRUCT)Marshal.PtrToStructure(m.LParam, typeof(COPYDATASTRUCT));
		string text = Marshal.PtrToStringUni(data.lpData, Math.Max(data.cbData / 2 - 1, 0));
		Execute((uint)data.dwData.ToInt64(), Regex.Split(text, @"(?<!\\)\|")[0].Replace("\\|", "|"));
		ShowStatus();
	}

	/// <summary>
	/// Carries out one command; every command the controller sends takes one parameter at most.
	/// </summary>
	void Execute(uint command, string arg)
	{
		int number;
		int.TryParse(arg, out number);
		switch (command)
		{
			case OPENFILE:
				_playlist.Clear();
				_playlist.Add(arg);
				Open(0);
				break;
			case ADDTOPLAYLIST:
				_playlist.Add(arg);
				break;
			case REMOVEFROMPLAYLIST:
				if (number < 0 || number >= _playlist.Count)
					break;
				_playlist.RemoveAt(number);
				_active = number == _active ? -1 : number < _active ? _active - 1 : _active;
				break;
			case CLEARPLAYLIST:
				_playlist.Clear();
				_active = -1;
				break;
			case SETINDEXPLAYLIST:
				if (number >= 0 && number < _playlist.Count)
					Open(number);
				break;
			case STARTPLAYLIST:
				if (_playlist.Count > 0)
					Open(Math.Max(_active, 0));
				break;
			case PLAY:
			case PAUSE:
			case STOP:
				if (_file == null)
					break;
				_mode = command == PLAY ? 0 : command == PAUSE ? 1 : 2;
				if (_mode == 2)
					_position = 0;
				Send(PLAYMODE, _mode.ToString());
				break;
			case JUMPFORWARDMED:
			case JUMPBACKWARDMED:
				if (_file == null)
					break;
				_position += command == JUMPFORWARDMED ? JUMP : -JUMP;
				_position = Math.Max(0, _duration > 0 ? Math.Min(_position, _duration) : _position);
				Send(NOTIFYSEEK, _position.ToString());
				break;
			case SETAUDIOTRACK:
				if (number >= 0 && number < _audio.Count)
					_audioIndex = number;
				break;
			case SETSUBTITLETRACK:
				if (number >= -1 && number < _subtitles.Count)
					_subtitleIndex = number;
				break;
			case GETAUDIOTRACKS:
				Send(LISTAUDIOTRACKS, _file == null ? "-2" : List(_audio, _audioIndex));
				break;
			case GETSUBTITLETRACKS:
				Send(LISTSUBTITLETRACKS, _file == null ? "-2" : List(_subtitles, _subtitleIndex));
				break;
			case GETPLAYLIST:
				Send(PLAYLIST, List(_playlist, _active));
				break;
			case GETCURRENTPOSITION:
				Send(CURRENTPOSITION, _position.ToString());
				break;
			case CLOSEAPP:
				Close();
				break;
		}
	}

	/// <summary>
	/// Opens a playlist item and plays it from the start, telling the host each step.
	/// </summary>
	void Open(int index)
	{
		_active = index;
		_file = _playlist[index];
		Send(STATE, "1");
		_duration = WaveSeconds(_file);
		_position = 0;
		// MPC-HC's auto-load: tracks are the files beside this one with its name.
		_audio = Beside(_file, ".wav .mp3 .ogg .oga .flac .m4a .aac .ac3 .mka .wma");
		_audio.Remove(Path.GetFileName(_file));
		_audio.Insert(0, Path.GetFileName(_file));
		_subtitles = Beside(_file, ".srt .ass .ssa .sub");
		_audioIndex = 0;
		_subtitleIndex = _subtitles.Count > 0 ? 0 : -1;
		Send(STATE, "2");
		Send(NOWPLAYING, string.Join("|", Escape(Path.GetFileName(_file)), "", "", Escape(_file), _duration.ToString()));
		_mode = 0;
		Send(PLAYMODE, "0");
	}

	/// <summary>
	/// Moves the position while playing; at the end of a file of known length, goes on to the
	/// next playlist item, or stops after the last.
	/// </summary>
	void Tick()
	{
		if (_file == null || _mode != 0)
			return;
		_position++;
		if (_duration > 0 && _position >= _duration)
		{
			_position = _duration;
			Send(NOTIFYENDOFSTREAM, "");
			if (_active >= 0 && _active + 1 < _playlist.Count)
				Open(_active + 1);
			else
			{
				_mode = 2;
				Send(PLAYMODE, "2");
			}
		}
		ShowStatus();
	}

	#endregion

	#region Helpers

	void Send(uint command, string text)
	{
		byte[] bytes = Encoding.Unicode.GetBytes(text + "\0");
		GCHandle pinned = GCHandle.Alloc(bytes, GCHandleType.Pinned);
		COPYDATASTRUCT data = new COPYDATASTRUCT();
		data.dwData = new IntPtr(command);
		data.cbData = bytes.Length;
		data.lpData = pinned.AddrOfPinnedObject();
		SendMessage(_host, WM_COPYDATA, Handle, ref data);
		pinned.Free();
	}

	static string Escape(string value)
	{
		return value.Replace("|", "\\|");
	}

	/// <summary>
	/// A list answer: the items, then the active index; the index alone when there are none.
	/// </summary>
	static string List(List<string> items, int active)
	{
		if (items.Count == 0)
			return active.ToString();
		return string.Join("|", items.ConvertAll(Escape).ToArray()) + "|" + active;
	}

	/// <summary>
	/// The names of the files beside <paramref name="file"/> with its base name and one of the
	/// given extensions, sorted.
	/// </summary>
	static List<string> Beside(string file, string extensions)
	{
		List<string> found = new List<string>();
		string[] wanted = extensions.Split(' ');
		string folder = Path.GetDirectoryName(file);
		if (!Directory.Exists(folder))
			return found;
		foreach (string path in Directory.GetFiles(folder))
			if (Path.GetFileNameWithoutExtension(path) == Path.GetFileNameWithoutExtension(file)
				&& Array.IndexOf(wanted, Path.GetExtension(path).ToLowerInvariant()) >= 0)
				found.Add(Path.GetFileName(path));
		found.Sort(StringComparer.Ordinal);
		return found;
	}

	/// <summary>
	/// A RIFF/WAVE file's length in whole seconds (data bytes / byte rate); 0 for any other file.
	/// </summary>
	static int WaveSeconds(string file)
	{
		if (!File.Exists(file))
			return 0;
		using (BinaryReader reader = new BinaryReader(File.OpenRead(file)))
		{
			if (reader.BaseStream.Length < 12 || Encoding.ASCII.GetString(reader.ReadBytes(4)) != "RIFF")
				return 0;
			reader.ReadInt32();
			if (Encoding.ASCII.GetString(reader.ReadBytes(4)) != "WAVE")
				return 0;
			int byteRate = 0;
			while (reader.BaseStream.Length - reader.BaseStream.Position >= 8)
			{
				string id = Encoding.ASCII.GetString(reader.ReadBytes(4));
				int size = reader.ReadInt32();
				if (id == "data")
					return byteRate > 0 ? (int)((long)(uint)size / byteRate) : 0;
				long next = reader.BaseStream.Position + size + (size & 1);
				if (id == "fmt " && size >= 12)
				{
					reader.ReadBytes(8);
					byteRate = reader.ReadInt32();
				}
				reader.BaseStream.Position = next;
			}
			return 0;
		}
	}

	void ShowStatus()
	{
		string[] modes = { "Playing", "Paused", "Stopped" };
		_status.Text = "Slave of window " + _host + "\n"
			+ "File: " + (_file ?? "(none)") + "\n"
			+ "State: " + modes[_mode] + ", " + TimeSpan.FromSeconds(_position) + " of " + TimeSpan.FromSeconds(_duration) + "\n"
			+ "Audio: " + (_audio.Count > 0 ? _audio[_audioIndex] : "(none)") + "\n"
			+ "Subtitles: " + (_subtitleIndex >= 0 ? _subtitles[_subtitleIndex] : "(off)") + "\n"
			+ "Playlist: " + _playlist.Count + " item(s), active " + _active;
	}

	#endregion
}
