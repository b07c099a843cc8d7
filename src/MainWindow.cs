using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using SeelWorks.MPCHC;

namespace MPCHCtest
{
	public class MainWindow : System.Windows.Forms.Form
	{
		#region Locals

		/// <summary>
		/// Single controller instance shared by every handler; all playlist, track and state calls
		/// go through it.
		/// </summary>
		private MPCHCController mpchcApp = new MPCHCController();			// My interface to MPCHC.
		private Button btnRun;
		private ListBox lsbEvents;
		private GroupBox grpPlaylist;
		private Button btnPlaylistSelect;
		private Button btnPlaylistRemove;
		private Button btnPlaylistAdd;
		private ListBox lsbPlaylist;
		private Label lblPlayingAudio;
		private ComboBox cmbPlayingAudio;
		private ComboBox cmbPlayingSubtitle;
		private Label lblPlayingSubtitle;
		private Button btnExit;
		private GroupBox grpPlayback;
		private Button btnPlaybackBackward;
		private Button btnPlaybackPrevious;
		private Button btnPlaybackPause;
		private Button btnPlaybackPlay;
		private Button btnPlaybackNext;
		private Button btnPlaybackForward;
		private Button btnPlaybackStop;
		private GroupBox grpPlaying;
		private Label txtPlayingDuration;
		private Label lblPlayingDuration;
		private TextBox txtPlayingFilename;
		private Label lblPlayingFilename;
		private TextBox txtPlayingDescription;
		private Label lblPlayingDescription;
		private TextBox txtPlayingAuthor;
		private Label lblPlayingAuthor;
		private TextBox txtPlayingTitle;
		private Label lblPlayingTitle;
		private GroupBox grpEvents;
		private Button btnEventsClear;
		private Button btnPlayingFile;
		private OpenFileDialog _open = new OpenFileDialog();
		/// <summary>
		/// Keyed by the controller's collection objects. While a key is true, its list box or combo
		/// is being refilled from code, and the SelectedIndexChanged handlers must not echo that
		/// back to the controller. A key only exists once the matching refresh method has run.
		/// </summary>
		private Dictionary<object, bool> _refreshing = new Dictionary<object, bool>();
		private Button btnPlaylistRefresh;
		private Button btnPlaylistStart;
		private Button btnClear;
		private System.ComponentModel.IContainer components = null;

		#endregion

		#region Initialization

		public MainWindow()
		{
			InitializeComponent();										// Visual Studio's component initialization stuff.

			//**
			//** A word about events
			//**
			// An important concept to understand with SeelWorks.MPCHC.MPCHCController is that since we
			// are communicating with another application that might do something to affect our own
			// application's operation - change a setting, exit, etc - our application needs to know about
			// what's happening with MPC-HC. Exactly when something happens isn't totally predictable,
			// so the MPCHCController class has a number of events that it can signal. Every event in
			// MPCHCController is optional; none of them are required for your code - but do be aware that
			// if an MPC-HC event happens that changes something in our controller object, but the code
			// doesn't find out about it, bad things can happen.
			//
			// Important events to take note of in this application:
			//
			//  * AppConnected - when we first connect to MPC-HC
			//  * AppExited - when MPC-HC exits
			//  * AppStateChanged - when MPC-HC events some notification like opening a file or changing the playlist
			//  * MediaNowPlayingInfo - whenever the "current media being played" changes (this only happens every so often)
			//  * MediaPlayStateChanged - whenever the user has done something to MPC-HC that makes it pause/play/stop
			//  * MediaPositionInfo - very frequently in MPC-HC, an event is signaled to tell where playback of the media is positioned
			//
			// None of these events require implementation - just register a function to handle them if they are needed.
			// In this file, you'll see that we do register function handlers for all of these - just so we can trace
			// the events to the output window.

			// Connect to MPCHCController's events.
			mpchcApp.AppConnected += new MPCHCController.AppEventHandler(mpchcApp_AppConnected);
			mpchcApp.AppExited += new EventHandler(mpchcApp_AppExited);
			mpchcApp.AppStateChanged += new MPCHCController.AppStateChangedEventHandler(mpchcApp_AppStateChanged);
			mpchcApp.MediaNowPlayingInfo += new MPCHCController.MediaNowPlayingInfoEventHandler(mpchcApp_MediaNowPlayingInfo);
			mpchcApp.MediaPlayStateChanged += new MPCHCController.MediaPlayStateChangedEventHandler(mpchcApp_MediaPlayStateChanged);
			mpchcApp.MediaPositionInfo += new MPCHCController.MediaPositionEventHandler(mpchcApp_MediaPositionInfo);

			// Set up our File Open dialog.
			_open.Title = "Select Media File";
			_open.ShowReadOnly = false;
			_open.CheckFileExists = true;
			// The filter is read from the registry once, at construction; extensions registered
			// later show up only after a restart.
			_open.Filter = _GetMPCHCFilter();
		}
		#endregion

		#region Event Handlers
		private void btnRun_Click(object sender, System.EventArgs e)
		{
			// To run MPC-HC, all you need to do is call AppRun().
			// Whether MPC-HC is already running or has to be launched, it either returns successfully
			// because you're connected to it or an error was thrown up with an exception.
			mpchcApp.AppRun();
		}

		private void MainWindow_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			// The player is asked to exit whenever this window closes, including closes triggered
			// by AppExited.
			mpchcApp.AppExit();
		}

		// I like to try to keep code behind event handlers as small as possible - it makes the program flow
		// easier to follow when you don't need to bounce around too much. These event handlers I'll outsource
		// to more-functionally named private methods.
		private void mpchcApp_AppConnected(object sender, MPCHCController.AppEventArgs e)
		{
			_LogEvent("Connected");
		}

		// AppStateChanged can mean a lot of things, because at any time a user might do something to MPC-HC
		// that causes StateChanged to fire. But there's only a couple things that we need to care about in
		// this particular scenario:
		//   * Opening a playlist.
		//     In MPC-HC this will actually start playback automatically. But we don't know if a user did this
		//     in MPC-HC itself, or via some action that we did. It doesn't matter, though, it just means we need
		//     to take note of the newly opened playlist.
		private void mpchcApp_AppStateChanged(object sender, MPCHCController.AppStateChangedEventArgs e)
		{
			// First we'll just trace the event to ourselves.
			_LogEvent(e.State.ToString());

			// We aren't going to worry about the other StateChange notifications.
			if (e.State == AppStates.PlaylistOpened)
			{
				// Playlist first, then now-playing, which in turn refills the audio and subtitle
				// combos.
				_RefreshPlaylist();
				_RefreshNowPlaying();
			}
		}

		private void mpchcApp_MediaPlayStateChanged(object sender, MPCHCController.MediaPlayStateChangedEventArgs e)
		{
			_LogEvent(e.State.ToString());

			switch (e.State)
			{
				// Each state sets all seven playback buttons; a state not listed here leaves them
				// as they were.
				case MediaStates.Playing:
					btnPlaybackPlay.Enabled = false;
					btnPlaybackPause.Enabled = true;
					btnPlaybackStop.Enabled = true;
					btnPlaybackForward.Enabled = true;
					btnPlaybackBackward.Enabled = true;
					btnPlaybackNext.Enabled = true;
					btnPlaybackPrevious.Enabled = true;
					break;
				case MediaStates.Paused:
					btnPlaybackPlay.Enabled = true;
					btnPlaybackPause.Enabled = false;
					btnPlaybackStop.Enabled = true;
					btnPlaybackForward.Enabled = true;
					btnPlaybackBackward.Enabled = true;
					btnPlaybackNext.Enabled = true;
					btnPlaybackPrevious.Enabled = true;
					break;
				case MediaStates.Stopped:
					btnPlaybackPlay.Enabled = true;
					btnPlaybackPause.Enabled = false;
					btnPlaybackStop.Enabled = false;
					btnPlaybackForward.Enabled = false;
					btnPlaybackBackward.Enabled = false;
					btnPlaybackNext.Enabled = false;
					btnPlaybackPrevious.Enabled = false;
					break;
			}
		}

		/// <summary>
		/// Fires very often, so it only updates the group title and never writes to the log.
		/// </summary>
		private void mpchcApp_MediaPositionInfo(object sender, MPCHCController.MediaPositionEventArgs e)
		{
			// We don't trace these events because they occur frequently (hundreds of times a minute).
			grpPlayback.Text = "Playback (" + e.Position.ToString() + ")";
		}

		private void mpchcApp_MediaNowPlayingInfo(object sender, MPCHCController.MediaNowPlayingInfoEventArgs e)
		{
			// This notification won't be trace. I'm not using these notifications for much of anything here
			// except updating the MediaPosition trace (already using another event for this, see above).
			grpPlayback.Text = "Playback (" + new TimeSpan(0, 0, mpchcApp.MediaPosition).ToString() + ")";
		}

		/// <summary>
		/// Closing this window raises FormClosing, which asks the player to exit through the
		/// controller.
		/// </summary>
		private void mpchcApp_AppExited(object sender, EventArgs e)
		{
			// Exit this app if MPC-HC exited.
			Close();
		}
		#endregion

		#region Privates

		private void _RefreshPlaylist()
		{
			// Raise the guard before touching the list box so selection changes caused by the
			// refill are ignored.
			_refreshing[mpchcApp.MediaPlaylist] = true;

			// Fill the playlist box from the playlist. But highlight the current playlist item as well.
			lsbPlaylist.Items.Clear();
			for (int i = 0; i < mpchcApp.MediaPlaylist.Count; i++)
			{
				string item = mpchcApp.MediaPlaylist[i];
				// Only the controller's selected item gets the "> " prefix, so list box text
				// differs from the playlist entry for that row.
				if (i == mpchcApp.MediaPlaylist.SelectedIndex)
					item = "> " + item;											// Indicate the selected item.
				lsbPlaylist.Items.Add(item);
			}

			// Lower the guard after the refill; the dictionary entry stays, so later lookups find
			// the key.
			_refreshing[mpchcApp.MediaPlaylist] = false;
		}

		private void _RefreshNowPlaying()
		{
			// Update the UI to show what's playing.
			txtPlayingTitle.Text = mpchcApp.MediaNowPlaying.Title;
			txtPlayingAuthor.Text = mpchcApp.MediaNowPlaying.Author;
			txtPlayingDescription.Text = mpchcApp.MediaNowPlaying.Description;
			txtPlayingFilename.Text = mpchcApp.MediaNowPlaying.Filename;
			// An empty now-playing item shows a zero duration instead of reading Duration.
			if (mpchcApp.MediaNowPlaying.IsEmpty)
				txtPlayingDuration.Text = TimeSpan.Zero.ToString();
			else
				txtPlayingDuration.Text = mpchcApp.MediaNowPlaying.Duration.ToString();

			// Picks out the audio and subtitle tracks, if any.
			_RefreshAudio();
			_RefreshSubtitles();

		}

		private void _RefreshAudio()
		{
			// The guard stops the Items.Clear and SelectedIndex assignment below from being
			// treated as a user track choice.
			_refreshing[mpchcApp.MediaAudioTracks] = true;

			// Fill the audio track dropdown, always with "(Default) in the zeroeth position.
			// If you try to set the selected index of the audio (MediaController.MediaAudioTracks.SelectedIndex)
			// to something less than zero, you'll get an ArgumentException.
			cmbPlayingAudio.Items.Clear();
			cmbPlayingAudio.Items.Add("(Default)");
			foreach (string track in mpchcApp.MediaAudioTracks)
				cmbPlayingAudio.Items.Add(track);
			// Controller index -1 (no track chosen) maps to combo row 0, "(Default)"; controller
			// index 2 maps to row 3.
			cmbPlayingAudio.SelectedIndex = mpchcApp.MediaAudioTracks.SelectedIndex + 1;

			_refreshing[mpchcApp.MediaAudioTracks] = false;
		}

		private void _RefreshSubtitles()
		{
			_refreshing[mpchcApp.MediaSubtitleTracks] = true;

			// Fill the subtitle track dropdown, always with "(None)" in the zeroeth position.
			cmbPlayingSubtitle.Items.Clear();
			cmbPlayingSubtitle.Items.Add("(None)");
			foreach (string track in mpchcApp.MediaSubtitleTracks)
				cmbPlayingSubtitle.Items.Add(track);
			// Same +1 offset as audio: controller -1 shows "(None)", controller 0 shows the first
			// real track at row 1.
			cmbPlayingSubtitle.SelectedIndex = mpchcApp.MediaSubtitleTracks.SelectedIndex + 1;

			_refreshing[mpchcApp.MediaSubtitleTracks] = false;
		}


		private void _LogEvent(string text)
		{
			// Newest entry goes on top, stamped with the 24-hour time, e.g. "14:05:09: ".
			lsbEvents.Items.Insert(0, DateTime.Now.ToString("HH:mm:ss: ") + text);
			// Keeps the newest entry in view after the insert.
			lsbEvents.TopIndex = 0;
		}
		#endregion

		#region UI Handlers
		/// <summary>
		/// Shared Click handler for all seven playback buttons; the button is told apart by
		/// comparing sender.
		/// </summary>
		private void btnPlayback__Click(object sender, System.EventArgs e)
		{
			if (sender == btnPlaybackPlay)
				mpchcApp.MediaPlayState = MediaStates.Playing;
			if (sender == btnPlaybackPause)
				mpchcApp.MediaPlayState = MediaStates.Paused;
			if (sender == btnPlaybackStop)
				mpchcApp.MediaPlayState = MediaStates.Stopped;
			if (sender == btnPlaybackForward)
				mpchcApp.MediaSkipForward();
			if (sender == btnPlaybackBackward)
				mpchcApp.MediaSkipBackward();
			// Next and Previous stay within the playlist; the controller refuses an index it
			// doesn't hold.
			if (sender == btnPlaybackNext && mpchcApp.MediaPlaylist.SelectedIndex < mpchcApp.MediaPlaylist.Count - 1)
				mpchcApp.MediaPlaylist.SelectedIndex++;
			if (sender == btnPlaybackPrevious && mpchcApp.MediaPlaylist.SelectedIndex > 0)
				mpchcApp.MediaPlaylist.SelectedIndex--;
		}

		private void btnExit_Click(object sender, System.EventArgs e)
		{
			mpchcApp.AppExit();
		}

		private void btnEventsClear_Click(object sender, System.EventArgs e)
		{
			lsbEvents.Items.Clear();
		}

		/// <summary>
		/// Builds an OpenFileDialog filter of "text|patterns" pairs: an "All Media Files" entry
		/// first, then one entry per registered format, then "All Files".
		/// </summary>
		private string _GetMPCHCFilter()
		{
			// First build the "extension" part of the filter from the extensions registered by MPC-HC.
			string result = "";
			List<string> everything = new List<string>();
			using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\MPC-HC\MPC-HC\FileFormats"))
			{
				// OK now that we have the extensions, convert it into a legit file Open filter.
				// With no key (MPC-HC never installed or run) there are none, and only the
				// "All Media Files" and "All Files" entries remain.
				string[] extensions = key == null ? new string[0] : key.GetValueNames();
				// Sorting the value names fixes the order of the per-format entries in the dialog.
				Array.Sort(extensions);
				foreach (string type in extensions)
				{
					if (type != "rar")					// This is apparently in the list for some reason; but it's not a media file.
					{
						// Convert the extension list into an MPC-HC-formatted load filter.
						if (key.GetValueKind(type) == RegistryValueKind.String)
						{
							// Takes the text before the first backslash and splits it on
							// whitespace, so "mp3 mpeg\extra" yields "mp3" and "mpeg".
							string[] avtypes = ((String)key.GetValue(type, "")).Split('\\')[0].Trim().Split();
							for (int i = 0; i < avtypes.Length; i++)
							{
								avtypes[i] = "*." + avtypes[i];		// Format extension part specifically for filter (e.g. "mp3, mpeg" becomes "*.mp3; *.mpeg").
								everything.Add(avtypes[i]);
							}

							// Names shorter than five characters are fully uppercased ("avi"
							// becomes "AVI"); longer ones only get a capital first letter
							// ("matroska" becomes "Matroska").
							if (type.Length < 5)
								result += "|" + type.ToUpper();
							else
								result += "|" + type.Substring(0, 1).ToUpper() + type.Substring(1, type.Length - 1);
							// Each entry starts with "|" so it can be appended after the "All
							// Media Files" pair, e.g. "|AVI Files (*.avi)|*.avi".
							result += " Files (" + String.Join(", ", avtypes) + ")|" + String.Join(";", avtypes);
						}
					}
				}
			}

			// Alphabetize and put on the list of everything.
			everything.Sort();
			// The combined pattern list is sorted by full pattern text and placed in front of the
			// per-format entries.
			result = "All Media Files (*.?)|" + String.Join(";", everything.ToArray()) + result;

			// Finally the "all files" pattern.
			result += "|All Files (*.*)|*.*";

			return result;
		}

		private void btnPlayingFile_Click(object sender, System.EventArgs e)
		{
			// Open the file in the browser.
			if (_open.ShowDialog(this) == DialogResult.OK)
				mpchcApp.MediaOpen(_open.FileName);
		}

		private void btnPlaylistAdd_Click(object sender, System.EventArgs e)
		{
			// Add a file to the playlist, and refresh the Playlist UI.
			if (_open.ShowDialog(this) == DialogResult.OK)
			{
				mpchcApp.MediaPlaylist.Add(_open.FileName);
				_RefreshPlaylist();
			}
		}

		private void btnPlaylistRemove_Click(object sender, System.EventArgs e)
		{
			// Remove file from the playlist, and refresh the Playlist UI.
			int index = lsbPlaylist.SelectedIndex;
			// Removes by the list box row index. Rows line up with playlist positions because
			// _RefreshPlaylist adds one row per item in order. With no row chosen nothing is removed.
			if (index >= 0)
				mpchcApp.MediaPlaylist.Remove(index);
			_RefreshPlaylist();
		}

		private void btnPlaylistSelect_Click(object sender, System.EventArgs e)
		{
			// Change the playlist selection
			// (Need to do this instead of use the SelectedIndex property because we do additional stuff with the UI as well).
			mpchcApp.MediaPlaylist.SelectedIndex = lsbPlaylist.SelectedIndex;
			_RefreshPlaylist();
		}

		private void btnPlaylistStart_Click(object sender, System.EventArgs e)
		{
			// Tell MPC-HC to start playing the list.
			mpchcApp.MediaPlaylist.Start();
		}

		private void btnPlaylistRefresh_Click(object sender, System.EventArgs e)
		{
			_RefreshPlaylist();
		}

		private void cmbPlayingAudio_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Row 0 is "(Default)" and is never sent to the controller; rows from 1 up are shifted
			// down by one.
			if (!_refreshing[mpchcApp.MediaAudioTracks] && cmbPlayingAudio.SelectedIndex > 0)
				// We need to offset the index by one, because our combobox includes
				// the "no audio track selected" ((Default)) as an option in the zeroeth
				// position; while the controller doesn't view the default as a selectable
				// option, so it has one fewer items than our control box.
				mpchcApp.MediaAudioTracks.SelectedIndex = cmbPlayingAudio.SelectedIndex - 1;
		}

		private void cmbPlayingSubtitle_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Row 0 is "(None)" and is sent as -1, which turns the subtitles off; rows from 1 up
			// are the tracks.
			if (!_refreshing[mpchcApp.MediaSubtitleTracks] && cmbPlayingSubtitle.SelectedIndex >= 0)
				// We need to offset the index by one, because our combobox includes
				// the "no subtitle track selected" ((None)) as an option in the zeroeth
				// position; while the controller doesn't view the default as a selectable
				// option, so it has one fewer items than our control box.
				mpchcApp.MediaSubtitleTracks.SelectedIndex = cmbPlayingSubtitle.SelectedIndex - 1;
		}

		private void btnClear_Click(object sender, System.EventArgs e)
		{
			// Clear the playlist (not closing what's playing).
			mpchcApp.MediaPlaylist.Clear();
			_RefreshPlaylist();
		}

		#endregion


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainWindow));
			this.btnRun = new System.Windows.Forms.Button();
			this.lsbEvents = new System.Windows.Forms.ListBox();
			this.grpPlaylist = new System.Windows.Forms.GroupBox();
			this.btnPlaylistStart = new System.Windows.Forms.Button();
			this.btnPlaylistRefresh = new System.Windows.Forms.Button();
			this.btnPlaylistSelect = new System.Windows.Forms.Button();
			this.btnPlaylistRemove = new System.Windows.Forms.Button();
			this.btnPlaylistAdd = new System.Windows.Forms.Button();
			this.lsbPlaylist = new System.Windows.Forms.ListBox();
			this.lblPlayingAudio = new System.Windows.Forms.Label();
			this.cmbPlayingAudio = new System.Windows.Forms.ComboBox();
			this.cmbPlayingSubtitle = new System.Windows.Forms.ComboBox();
			this.lblPlayingSubtitle = new System.Windows.Forms.Label();
			this.btnExit = new System.Windows.Forms.Button();
			this.grpPlayback = new System.Windows.Forms.GroupBox();
			this.btnPlaybackNext = new System.Windows.Forms.Button();
			this.btnPlaybackForward = new System.Windows.Forms.Button();
			this.btnPlaybackStop = new System.Windows.Forms.Button();
			this.btnPlaybackPause = new System.Windows.Forms.Button();
			this.btnPlaybackPlay = new System.Windows.Forms.Button();
			this.btnPlaybackBackward = new System.Windows.Forms.Button();
			this.btnPlaybackPrevious = new System.Windows.Forms.Button();
			this.grpPlaying = new System.Windows.Forms.GroupBox();
			this.btnPlayingFile = new System.Windows.Forms.Button();
			this.txtPlayingDuration = new System.Windows.Forms.Label();
			this.lblPlayingDuration = new System.Windows.Forms.Label();
			this.txtPlayingFilename = new System.Windows.Forms.TextBox();
			this.lblPlayingFilename = new System.Windows.Forms.Label();
			this.txtPlayingDescription = new System.Windows.Forms.TextBox();
			this.lblPlayingDescription = new System.Windows.Forms.Label();
			this.txtPlayingAuthor = new System.Windows.Forms.TextBox();
			this.lblPlayingAuthor = new System.Windows.Forms.Label();
			this.txtPlayingTitle = new System.Windows.Forms.TextBox();
			this.lblPlayingTitle = new System.Windows.Forms.Label();
			this.grpEvents = new System.Windows.Forms.GroupBox();
			this.btnEventsClear = new System.Windows.Forms.Button();
			this.btnClear = new System.Windows.Forms.Button();
			this.grpPlaylist.SuspendLayout();
			this.grpPlayback.SuspendLayout();
			this.grpPlaying.SuspendLayout();
			this.grpEvents.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnRun
			// 
			this.btnRun.Location = new System.Drawing.Point(8, 16);
			this.btnRun.Name = "btnRun";
			this.btnRun.Size = new System.Drawing.Size(128, 24);
			this.btnRun.TabIndex = 1;
			this.btnRun.Text = "Open MPC-HC";
			this.btnRun.UseVisualStyleBackColor = true;
			this.btnRun.Click += new System.EventHandler(this.btnRun_Click);
			// 
			// lsbEvents
			// 
			this.lsbEvents.FormattingEnabled = true;
			this.lsbEvents.IntegralHeight = false;
			this.lsbEvents.Location = new System.Drawing.Point(8, 16);
			this.lsbEvents.Name = "lsbEvents";
			this.lsbEvents.Size = new System.Drawing.Size(208, 544);
			this.lsbEvents.TabIndex = 5;
			// 
			// grpPlaylist
			// 
			this.grpPlaylist.Controls.Add(this.btnClear);
			this.grpPlaylist.Controls.Add(this.btnPlaylistStart);
			this.grpPlaylist.Controls.Add(this.btnPlaylistRefresh);
			this.grpPlaylist.Controls.Add(this.btnPlaylistSelect);
			this.grpPlaylist.Controls.Add(this.btnPlaylistRemove);
			this.grpPlaylist.Controls.Add(this.btnPlaylistAdd);
			this.grpPlaylist.Controls.Add(this.lsbPlaylist);
			this.grpPlaylist.Location = new System.Drawing.Point(8, 328);
			this.grpPlaylist.Name = "grpPlaylist";
			this.grpPlaylist.Size = new System.Drawing.Size(440, 280);
			this.grpPlaylist.TabIndex = 9;
			this.grpPlaylist.TabStop = false;
			this.grpPlaylist.Text = "Playlist";
			// 
			// btnPlaylistStart
			// 
			this.btnPlaylistStart.Location = new System.Drawing.Point(224, 248);
			this.btnPlaylistStart.Name = "btnPlaylistStart";
			this.btnPlaylistStart.Size = new System.Drawing.Size(64, 24);
			this.btnPlaylistStart.TabIndex = 11;
			this.btnPlaylistStart.Text = "Start";
			this.btnPlaylistStart.UseVisualStyleBackColor = true;
			this.btnPlaylistStart.Click += new System.EventHandler(this.btnPlaylistStart_Click);
			// 
			// btnPlaylistRefresh
			// 
			this.btnPlaylistRefresh.Location = new System.Drawing.Point(296, 248);
			this.btnPlaylistRefresh.Name = "btnPlaylistRefresh";
			this.btnPlaylistRefresh.Size = new System.Drawing.Size(64, 24);
			this.btnPlaylistRefresh.TabIndex = 10;
			this.btnPlaylistRefresh.Text = "Refresh";
			this.btnPlaylistRefresh.UseVisualStyleBackColor = true;
			this.btnPlaylistRefresh.Click += new System.EventHandler(this.btnPlaylistRefresh_Click);
			// 
			// btnPlaylistSelect
			// 
			this.btnPlaylistSelect.Location = new System.Drawing.Point(152, 248);
			this.btnPlaylistSelect.Name = "btnPlaylistSelect";
			this.btnPlaylistSelect.Size = new System.Drawing.Size(64, 24);
			this.btnPlaylistSelect.TabIndex = 9;
			this.btnPlaylistSelect.Text = "Select";
			this.btnPlaylistSelect.UseVisualStyleBackColor = true;
			this.btnPlaylistSelect.Click += new System.EventHandler(this.btnPlaylistSelect_Click);
			// 
			// btnPlaylistRemove
			// 
			this.btnPlaylistRemove.Location = new System.Drawing.Point(80, 248);
			this.btnPlaylistRemove.Name = "btnPlaylistRemove";
			this.btnPlaylistRemove.Size = new System.Drawing.Size(64, 24);
			this.btnPlaylistRemove.TabIndex = 8;
			this.btnPlaylistRemove.Text = "Remove";
			this.btnPlaylistRemove.UseVisualStyleBackColor = true;
			this.btnPlaylistRemove.Click += new System.EventHandler(this.btnPlaylistRemove_Click);
			// 
			// btnPlaylistAdd
			// 
			this.btnPlaylistAdd.Location = new System.Drawing.Point(8, 248);
			this.btnPlaylistAdd.Name = "btnPlaylistAdd";
			this.btnPlaylistAdd.Size = new System.Drawing.Size(64, 24);
			this.btnPlaylistAdd.TabIndex = 7;
			this.btnPlaylistAdd.Text = "Add...";
			this.btnPlaylistAdd.UseVisualStyleBackColor = true;
			this.btnPlaylistAdd.Click += new System.EventHandler(this.btnPlaylistAdd_Click);
			// 
			// lsbPlaylist
			// 
			this.lsbPlaylist.FormattingEnabled = true;
			this.lsbPlaylist.IntegralHeight = false;
			this.lsbPlaylist.Location = new System.Drawing.Point(8, 16);
			this.lsbPlaylist.Name = "lsbPlaylist";
			this.lsbPlaylist.Size = new System.Drawing.Size(424, 224);
			this.lsbPlaylist.TabIndex = 6;
			// 
			// lblPlayingAudio
			// 
			this.lblPlayingAudio.AutoSize = true;
			this.lblPlayingAudio.Location = new System.Drawing.Point(8, 144);
			this.lblPlayingAudio.Name = "lblPlayingAudio";
			this.lblPlayingAudio.Size = new System.Drawing.Size(68, 13);
			this.lblPlayingAudio.TabIndex = 10;
			this.lblPlayingAudio.Text = "Audio Track:";
			// 
			// cmbPlayingAudio
			// 
			this.cmbPlayingAudio.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbPlayingAudio.FormattingEnabled = true;
			this.cmbPlayingAudio.Location = new System.Drawing.Point(88, 140);
			this.cmbPlayingAudio.Name = "cmbPlayingAudio";
			this.cmbPlayingAudio.Size = new System.Drawing.Size(344, 21);
			this.cmbPlayingAudio.TabIndex = 11;
			this.cmbPlayingAudio.SelectedIndexChanged += new System.EventHandler(this.cmbPlayingAudio_SelectedIndexChanged);
			// 
			// cmbPlayingSubtitle
			// 
			this.cmbPlayingSubtitle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbPlayingSubtitle.FormattingEnabled = true;
			this.cmbPlayingSubtitle.Location = new System.Drawing.Point(88, 164);
			this.cmbPlayingSubtitle.Name = "cmbPlayingSubtitle";
			this.cmbPlayingSubtitle.Size = new System.Drawing.Size(344, 21);
			this.cmbPlayingSubtitle.TabIndex = 13;
			this.cmbPlayingSubtitle.SelectedIndexChanged += new System.EventHandler(this.cmbPlayingSubtitle_SelectedIndexChanged);
			// 
			// lblPlayingSubtitle
			// 
			this.lblPlayingSubtitle.AutoSize = true;
			this.lblPlayingSubtitle.Location = new System.Drawing.Point(8, 168);
			this.lblPlayingSubtitle.Name = "lblPlayingSubtitle";
			this.lblPlayingSubtitle.Size = new System.Drawing.Size(76, 13);
			this.lblPlayingSubtitle.TabIndex = 12;
			this.lblPlayingSubtitle.Text = "Subtitle Track:";
			// 
			// btnExit
			// 
			this.btnExit.Location = new System.Drawing.Point(8, 48);
			this.btnExit.Name = "btnExit";
			this.btnExit.Size = new System.Drawing.Size(128, 24);
			this.btnExit.TabIndex = 14;
			this.btnExit.Text = "Close MPC-HC";
			this.btnExit.UseVisualStyleBackColor = true;
			this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
			// 
			// grpPlayback
			// 
			this.grpPlayback.Controls.Add(this.btnPlaybackNext);
			this.grpPlayback.Controls.Add(this.btnPlaybackForward);
			this.grpPlayback.Controls.Add(this.btnPlaybackStop);
			this.grpPlayback.Controls.Add(this.btnPlaybackPause);
			this.grpPlayback.Controls.Add(this.btnPlaybackPlay);
			this.grpPlayback.Controls.Add(this.btnPlaybackBackward);
			this.grpPlayback.Controls.Add(this.btnPlaybackPrevious);
			this.grpPlayback.Location = new System.Drawing.Point(144, 8);
			this.grpPlayback.Name = "grpPlayback";
			this.grpPlayback.Size = new System.Drawing.Size(304, 72);
			this.grpPlayback.TabIndex = 15;
			this.grpPlayback.TabStop = false;
			this.grpPlayback.Text = "Playback";
			// 
			// btnPlaybackNext
			// 
			this.btnPlaybackNext.Image = ((System.Drawing.Image)(resources.GetObject("btnPlaybackNext.Image")));
			this.btnPlaybackNext.Location = new System.Drawing.Point(256, 24);
			this.btnPlaybackNext.Name = "btnPlaybackNext";
			this.btnPlaybackNext.Size = new System.Drawing.Size(32, 32);
			this.btnPlaybackNext.TabIndex = 6;
			this.btnPlaybackNext.UseVisualStyleBackColor = true;
			this.btnPlaybackNext.Click += new System.EventHandler(this.btnPlayback__Click);
			// 
			// btnPlaybackForward
			// 
			this.btnPlaybackForward.Image = ((System.Drawing.Image)(resources.GetObject("btnPlaybackForward.Image")));
			this.btnPlaybackForward.Location = new System.Drawing.Point(216, 24);
			this.btnPlaybackForward.Name = "btnPlaybackForward";
			this.btnPlaybackForward.Size = new System.Drawing.Size(32, 32);
			this.btnPlaybackForward.TabIndex = 5;
			this.btnPlaybackForward.UseVisualStyleBackColor = true;
			this.btnPlaybackForward.Click += new System.EventHandler(this.btnPlayback__Click);
			// 
			// btnPlaybackStop
			// 
			this.btnPlaybackStop.Image = ((System.Drawing.Image)(resources.GetObject("btnPlaybackStop.Image")));
			this.btnPlaybackStop.Location = new System.Drawing.Point(176, 24);
			this.btnPlaybackStop.Name = "btnPlaybackStop";
			this.btnPlaybackStop.Size = new System.Drawing.Size(32, 32);
			this.btnPlaybackStop.TabIndex = 4;
			this.btnPlaybackStop.UseVisualStyleBackColor = true;
			this.btnPlaybackStop.Click += new System.EventHandler(this.btnPlayback__Click);
			// 
			// btnPlaybackPause
			// 
			this.btnPlaybackPause.Image = ((System.Drawing.Image)(resources.GetObject("btnPlaybackPause.Image")));
			this.btnPlaybackPause.Location = new System.Drawing.Point(136, 24);
			this.btnPlaybackPause.Name = "btnPlaybackPause";
			this.btnPlaybackPause.Size = new System.Drawing.Size(32, 32);
			this.btnPlaybackPause.TabIndex = 3;
			this.btnPlaybackPause.UseVisualStyleBackColor = true;
			this.btnPlaybackPause.Click += new System.EventHandler(this.btnPlayback__Click);
			// 
			// btnPlaybackPlay
			// 
			this.btnPlaybackPlay.Image = ((System.Drawing.Image)(resources.GetObject("btnPlaybackPlay.Image")));
			this.btnPlaybackPlay.Location = new System.Drawing.Point(96, 24);
			this.btnPlaybackPlay.Name = "btnPlaybackPlay";
			this.btnPlaybackPlay.Size = new System.Drawing.Size(32, 32);
			this.btnPlaybackPlay.TabIndex = 2;
			this.btnPlaybackPlay.UseVisualStyleBackColor = true;
			this.btnPlaybackPlay.Click += new System.EventHandler(this.btnPlayback__Click);
			// 
			// btnPlaybackBackward
			// 
			this.btnPlaybackBackward.Image = ((System.Drawing.Image)(resources.GetObject("btnPlaybackBackward.Image")));
			this.btnPlaybackBackward.Location = new System.Drawing.Point(56, 24);
			this.btnPlaybackBackward.Name = "btnPlaybackBackward";
			this.btnPlaybackBackward.Size = new System.Drawing.Size(32, 32);
			this.btnPlaybackBackward.TabIndex = 1;
			this.btnPlaybackBackward.UseVisualStyleBackColor = true;
			this.btnPlaybackBackward.Click += new System.EventHandler(this.btnPlayback__Click);
			// 
			// btnPlaybackPrevious
			// 
			this.btnPlaybackPrevious.Image = ((System.Drawing.Image)(resources.GetObject("btnPlaybackPrevious.Image")));
			this.btnPlaybackPrevious.Location = new System.Drawing.Point(16, 24);
			this.btnPlaybackPrevious.Name = "btnPlaybackPrevious";
			this.btnPlaybackPrevious.Size = new System.Drawing.Size(32, 32);
			this.btnPlaybackPrevious.TabIndex = 0;
			this.btnPlaybackPrevious.UseVisualStyleBackColor = true;
			this.btnPlaybackPrevious.Click += new System.EventHandler(this.btnPlayback__Click);
			// 
			// grpPlaying
			// 
			this.grpPlaying.Controls.Add(this.btnPlayingFile);
			this.grpPlaying.Controls.Add(this.txtPlayingDuration);
			this.grpPlaying.Controls.Add(this.lblPlayingDuration);
			this.grpPlaying.Controls.Add(this.txtPlayingFilename);
			this.grpPlaying.Controls.Add(this.cmbPlayingSubtitle);
			this.grpPlaying.Controls.Add(this.lblPlayingFilename);
			this.grpPlaying.Controls.Add(this.lblPlayingSubtitle);
			this.grpPlaying.Controls.Add(this.txtPlayingDescription);
			this.grpPlaying.Controls.Add(this.cmbPlayingAudio);
			this.grpPlaying.Controls.Add(this.lblPlayingDescription);
			this.grpPlaying.Controls.Add(this.lblPlayingAudio);
			this.grpPlaying.Controls.Add(this.txtPlayingAuthor);
			this.grpPlaying.Controls.Add(this.lblPlayingAuthor);
			this.grpPlaying.Controls.Add(this.txtPlayingTitle);
			this.grpPlaying.Controls.Add(this.lblPlayingTitle);
			this.grpPlaying.Location = new System.Drawing.Point(8, 88);
			this.grpPlaying.Name = "grpPlaying";
			this.grpPlaying.Size = new System.Drawing.Size(440, 232);
			this.grpPlaying.TabIndex = 16;
			this.grpPlaying.TabStop = false;
			this.grpPlaying.Text = "Now Playing:";
			// 
			// btnPlayingFile
			// 
			this.btnPlayingFile.Location = new System.Drawing.Point(8, 200);
			this.btnPlayingFile.Name = "btnPlayingFile";
			this.btnPlayingFile.Size = new System.Drawing.Size(80, 24);
			this.btnPlayingFile.TabIndex = 15;
			this.btnPlayingFile.Text = "Play File...";
			this.btnPlayingFile.UseVisualStyleBackColor = true;
			this.btnPlayingFile.Click += new System.EventHandler(this.btnPlayingFile_Click);
			// 
			// txtPlayingDuration
			// 
			this.txtPlayingDuration.AutoSize = true;
			this.txtPlayingDuration.Location = new System.Drawing.Point(88, 120);
			this.txtPlayingDuration.Name = "txtPlayingDuration";
			this.txtPlayingDuration.Size = new System.Drawing.Size(49, 13);
			this.txtPlayingDuration.TabIndex = 9;
			this.txtPlayingDuration.Text = "00:00:00";
			// 
			// lblPlayingDuration
			// 
			this.lblPlayingDuration.AutoSize = true;
			this.lblPlayingDuration.Location = new System.Drawing.Point(8, 120);
			this.lblPlayingDuration.Name = "lblPlayingDuration";
			this.lblPlayingDuration.Size = new System.Drawing.Size(50, 13);
			this.lblPlayingDuration.TabIndex = 8;
			this.lblPlayingDuration.Text = "Duration:";
			// 
			// txtPlayingFilename
			// 
			this.txtPlayingFilename.Location = new System.Drawing.Point(88, 92);
			this.txtPlayingFilename.Name = "txtPlayingFilename";
			this.txtPlayingFilename.ReadOnly = true;
			this.txtPlayingFilename.Size = new System.Drawing.Size(344, 20);
			this.txtPlayingFilename.TabIndex = 7;
			// 
			// lblPlayingFilename
			// 
			this.lblPlayingFilename.AutoSize = true;
			this.lblPlayingFilename.Location = new System.Drawing.Point(8, 96);
			this.lblPlayingFilename.Name = "lblPlayingFilename";
			this.lblPlayingFilename.Size = new System.Drawing.Size(52, 13);
			this.lblPlayingFilename.TabIndex = 6;
			this.lblPlayingFilename.Text = "Filename:";
			// 
			// txtPlayingDescription
			// 
			this.txtPlayingDescription.Location = new System.Drawing.Point(88, 68);
			this.txtPlayingDescription.Name = "txtPlayingDescription";
			this.txtPlayingDescription.ReadOnly = true;
			this.txtPlayingDescription.Size = new System.Drawing.Size(344, 20);
			this.txtPlayingDescription.TabIndex = 5;
			// 
			// lblPlayingDescription
			// 
			this.lblPlayingDescription.AutoSize = true;
			this.lblPlayingDescription.Location = new System.Drawing.Point(8, 72);
			this.lblPlayingDescription.Name = "lblPlayingDescription";
			this.lblPlayingDescription.Size = new System.Drawing.Size(63, 13);
			this.lblPlayingDescription.TabIndex = 4;
			this.lblPlayingDescription.Text = "Description:";
			// 
			// txtPlayingAuthor
			// 
			this.txtPlayingAuthor.Location = new System.Drawing.Point(88, 44);
			this.txtPlayingAuthor.Name = "txtPlayingAuthor";
			this.txtPlayingAuthor.ReadOnly = true;
			this.txtPlayingAuthor.Size = new System.Drawing.Size(344, 20);
			this.txtPlayingAuthor.TabIndex = 3;
			// 
			// lblPlayingAuthor
			// 
			this.lblPlayingAuthor.AutoSize = true;
			this.lblPlayingAuthor.Location = new System.Drawing.Point(8, 48);
			this.lblPlayingAuthor.Name = "lblPlayingAuthor";
			this.lblPlayingAuthor.Size = new System.Drawing.Size(41, 13);
			this.lblPlayingAuthor.TabIndex = 2;
			this.lblPlayingAuthor.Text = "Author:";
			// 
			// txtPlayingTitle
			// 
			this.txtPlayingTitle.Location = new System.Drawing.Point(88, 20);
			this.txtPlayingTitle.Name = "txtPlayingTitle";
			this.txtPlayingTitle.ReadOnly = true;
			this.txtPlayingTitle.Size = new System.Drawing.Size(344, 20);
			this.txtPlayingTitle.TabIndex = 1;
			// 
			// lblPlayingTitle
			// 
			this.lblPlayingTitle.AutoSize = true;
			this.lblPlayingTitle.Location = new System.Drawing.Point(8, 24);
			this.lblPlayingTitle.Name = "lblPlayingTitle";
			this.lblPlayingTitle.Size = new System.Drawing.Size(30, 13);
			this.lblPlayingTitle.TabIndex = 0;
			this.lblPlayingTitle.Text = "Title:";
			// 
			// grpEvents
			// 
			this.grpEvents.Controls.Add(this.btnEventsClear);
			this.grpEvents.Controls.Add(this.lsbEvents);
			this.grpEvents.Location = new System.Drawing.Point(456, 8);
			this.grpEvents.Name = "grpEvents";
			this.grpEvents.Size = new System.Drawing.Size(224, 600);
			this.grpEvents.TabIndex = 17;
			this.grpEvents.TabStop = false;
			this.grpEvents.Text = "Event Log";
			// 
			// btnEventsClear
			// 
			this.btnEventsClear.Location = new System.Drawing.Point(8, 568);
			this.btnEventsClear.Name = "btnEventsClear";
			this.btnEventsClear.Size = new System.Drawing.Size(72, 24);
			this.btnEventsClear.TabIndex = 10;
			this.btnEventsClear.Text = "Clear";
			this.btnEventsClear.UseVisualStyleBackColor = true;
			this.btnEventsClear.Click += new System.EventHandler(this.btnEventsClear_Click);
			// 
			// btnClear
			// 
			this.btnClear.Location = new System.Drawing.Point(368, 248);
			this.btnClear.Name = "btnClear";
			this.btnClear.Size = new System.Drawing.Size(64, 24);
			this.btnClear.TabIndex = 12;
			this.btnClear.Text = "Clear";
			this.btnClear.UseVisualStyleBackColor = true;
			this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
			// 
			// MainWindow
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(688, 616);
			this.Controls.Add(this.grpEvents);
			this.Controls.Add(this.grpPlaying);
			this.Controls.Add(this.grpPlayback);
			this.Controls.Add(this.btnExit);
			this.Controls.Add(this.grpPlaylist);
			this.Controls.Add(this.btnRun);
			this.Name = "MainWindow";
			this.Text = "MPCHCController Sample";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainWindow_FormClosing);
			this.grpPlaylist.ResumeLayout(false);
			this.grpPlayback.ResumeLayout(false);
			this.grpPlaying.ResumeLayout(false);
			this.grpPlaying.PerformLayout();
			this.grpEvents.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
