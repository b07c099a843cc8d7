// The sample's jobs, each run through MainWindow as Program creates it, with the real controller,
// stubs/user32 and the MPC-HC stand-in; then the rules the jobs rest on. A dialog's answer is
// handed on by calling what its handler calls. The last line says "N passed, M failed".
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using MPCHCtest;
using SeelWorks.MPCHC;

static class Tests
{
	#region Runner

	/// <summary>
	/// Each test handed to Run adds one to exactly one of these, and Main's exit code is 1 as soon
	/// as failed is above zero.
	/// </summary>
	static int passed, failed;
	/// <summary>
	/// The folder name ends in the tick count, so each run works in a fresh folder; Main deletes it
	/// with everything in it once every test has run.
	/// </summary>
	static string media = Path.Combine(Path.GetTempPath(), "mpchctest-" + Environment.TickCount);
	static string clip = Path.Combine(media, "clip.wav"), second = Path.Combine(media, "second.wav");

	/// <summary>
	/// The windows and the controller's hidden message window live on this thread, and Windows
	/// Forms needs it to be single-threaded apartment.
	/// </summary>
	[STAThread]
	static void Main()
	{
		// A 12 s clip with a second audio track and two subtitle files beside it, and a 6 s one.
		Directory.CreateDirectory(media);
		// At 8000 bytes a second, 12 s is 96000 data bytes, which the player reads back as 96000 /
		// 8000 = 12, shown as Duration 00:00:12.
		WriteWave(clip, 12);
		WriteWave(second, 6);
		// The player gives a file's own name as audio track 0 and then the other same-named audio
		// files, so the tracks are clip.wav, clip.ogg.
		File.WriteAllText(Path.Combine(media, "clip.ogg"), "");
		File.WriteAllText(Path.Combine(media, "clip.srt"), "1\n00:00:00,000 --> 00:00:01,000\nHello\n");
		// Subtitles are sorted ordinally, so clip.ass comes before clip.srt and is the one the
		// player turns on.
		File.WriteAllText(Path.Combine(media, "clip.ass"), "");

		Run("start: the window opens with a filter of the registered formats, rar skipped, or of none", StartShowsFilter);
		Run("Open MPC-HC connects", OpenConnects);
		Run("Play File shows the log, Now Playing, tracks and playlist", PlayFileShowsEverything);
		Run("Play, Pause and Stop change the state and the buttons", PlayPauseStop);
		Run("skip forward and backward move the position", Skip);
		Run("Next and Previous play the neighbouring items, and stay at the ends", NextPrevious);
		Run("the Playback title follows the position", PositionFollows);
		Run("playlist Add, Select, Remove, Start, Refresh and Clear", PlaylistButtons);
		Run("choosing tracks switches the player's tracks", TracksSwitch);
		Run("subtitles \"(None)\" turns the player's subtitles off", SubtitlesOff);
		Run("Close MPC-HC ends the player, then the sample", CloseMpcHc);
		Run("closing the window ends the player", ClosingEndsPlayer);
		Run("the event log's Clear empties it", LogClear);
		Run("a '|' in a file name survives the trip both ways", PipeInName);
		Run("lists refuse indexes they don't hold", ListsRefuseBadIndexes);
		Run("AppRun throws when ExePath names no file", AppRunWithoutPlayer);

		Directory.Delete(media, true);
		Console.WriteLine(passed + " passed, " + failed + " failed");
		Environment.Exit(failed == 0 ? 0 : 1);
	}

	/// <summary>
	/// Any exception from a test, a failed Check or a WaitFor timeout included, is caught and
	/// printed, so the remaining tests still run.
	/// </summary>
	static void Run(string name, Action test)
	{
		try
		{
			test();
			passed++;
			Console.WriteLine("ok   " + name);
		}
		catch (Exception e)
		{
			failed++;
			Console.WriteLine("FAIL " + name + ": " + e);
		}
	}

	#endregion

	#region The jobs

	static void StartShowsFilter()
	{
		using (MainWindow window = new MainWindow())
		{
			window.Show();
			Check(window.Text == "MPCHCController Sample", "title " + window.Text);
			string filter = ((OpenFileDialog)Field(window, "_open")).Filter;
			// Extensions are expected sorted, with rar's absent from both the media entry and the
			// per-format entries.
			Check(filter == "All Media Files (*.?)|*.avi;*.m4v;*.mka;*.mkv;*.mp3;*.mp4;*.mpe;*.mpeg;*.mpg;*.oga;*.ogg;*.wav"
				+ "|AVI Files (*.avi)|*.avi|Matroska Files (*.mkv, *.mka)|*.mkv;*.mka|MP3 Files (*.mp3)|*.mp3"
				+ "|MP4 Files (*.mp4, *.m4v)|*.mp4;*.m4v|MPEG Files (*.mpg, *.mpeg, *.mpe)|*.mpg;*.mpeg;*.mpe"
				+ "|OGG Files (*.ogg, *.oga)|*.ogg;*.oga|WAV Files (*.wav)|*.wav|All Files (*.*)|*.*", filter);
		}

		// Before the player has ever registered its formats the window still opens, with the two
		// catch-all entries alone.
		const string formats = @"SOFTWARE\MPC-HC\MPC-HC\FileFormats";
		// The FileFormats values are copied before the key is deleted, and the finally block
		// writes them back so later tests see the registry unchanged.
		Dictionary<string, object> saved = new Dictionary<string, object>();
		using (RegistryKey key = Registry.CurrentUser.OpenSubKey(formats))
			foreach (string name in key.GetValueNames())
				saved[name] = key.GetValue(name);
		Registry.CurrentUser.DeleteSubKeyTree(formats);
		try
		{
			using (MainWindow window = new MainWindow())
				Check(((OpenFileDialog)Field(window, "_open")).Filter == "All Media Files (*.?)||All Files (*.*)|*.*", "filter without formats");
		}
		finally
		{
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(formats))
				foreach (KeyValuePair<string, object> value in saved)
					key.SetValue(value.Key, value.Value);
		}
	}

	static void OpenConnects()
	{
		Connected(window => Check(Log(window) == "Connected", Log(window)));
	}

	static void PlayFileShowsEverything()
	{
		Connected(window =>
		{
			Play(window, clip);
			// Newest entry first: PlaylistOpened last of all, as the controller raises it only
			// when the playlist answer arrives.
			Check(Log(window) == "PlaylistOpened,Playing,Loaded,Loading,Connected", Log(window));
			Check(Text(window, "txtPlayingTitle") == "clip.wav" && Text(window, "txtPlayingAuthor") == ""
				&& Text(window, "txtPlayingDescription") == "" && Text(window, "txtPlayingFilename") == clip
				&& Text(window, "txtPlayingDuration") == "00:00:12", "Now Playing");
			// The expected rows put one entry before the player's tracks, so the player's active
			// index 0 shows as row 1.
			Check(Items(window, "cmbPlayingAudio") == "(Default),clip.wav,clip.ogg" && Selected(window, "cmbPlayingAudio") == 1, "audio");
			Check(Items(window, "cmbPlayingSubtitle") == "(None),clip.ass,clip.srt" && Selected(window, "cmbPlayingSubtitle") == 1, "subtitles");
			Check(Items(window, "lsbPlaylist") == "> " + clip, Items(window, "lsbPlaylist"));
		});
	}

	static void PlayPauseStop()
	{
		Connected(window =>
		{
			Play(window, clip);
			// The digits follow Buttons' order: while playing, every button but Play is enabled;
			// after Stop, only Play is.
			Check(Buttons(window) == "0111111", Buttons(window));
			Click(window, "btnPlaybackPause");
			WaitFor(() => Log(window).StartsWith("Paused,"), "Paused");
			Check(Buttons(window) == "1011111", Buttons(window));
			Click(window, "btnPlaybackStop");
			WaitFor(() => Log(window).StartsWith("Stopped,"), "Stopped");
			Check(Buttons(window) == "1000000", Buttons(window));
			Click(window, "btnPlaybackPlay");
			WaitFor(() => Log(window).StartsWith("Playing,"), "Playing");
		});
	}

	static void Skip()
	{
		Connected(window =>
		{
			Play(window, clip);
			Click(window, "btnPlaybackPause");					// The position stands still.
			WaitFor(() => Log(window).StartsWith("Paused,"), "Paused");
			// The controller asks for the position every 250 ms, so answers asked for just before
			// the pause can still arrive; waiting 0.6 s lets them land before start is read.
			DateTime settled = DateTime.Now.AddSeconds(0.6);		// Answers sent before the pause come in.
			WaitFor(() => DateTime.Now > settled, "the position to settle");
			int start = Position(window);
			Click(window, "btnPlaybackForward");
			// The player jumps by 5 s and clamps to the 12 s length, so this holds while start is
			// at most 7, which a pause right after opening gives.
			WaitFor(() => Position(window) == start + 5, "5 s on from " + start);
			Click(window, "btnPlaybackBackward");
			WaitFor(() => Position(window) == start, "back at " + start);
		});
	}

	static void NextPrevious()
	{
		Connected(window =>
		{
			Play(window, clip);
			Controller(window).MediaPlaylist.Add(second);
			Click(window, "btnPlaybackNext");
			WaitFor(() => Text(window, "txtPlayingFilename") == second, "the next item");
			Click(window, "btnPlaybackNext");					// Past the last item: stays.
			Click(window, "btnPlaybackPrevious");
			WaitFor(() => Text(window, "txtPlayingFilename") == clip, "the previous item");
			Click(window, "btnPlaybackPrevious");				// Before the first item: stays.
			Check(Controller(window).MediaPlaylist.SelectedIndex == 0, "still the first item");
		});
	}

	static void PositionFollows()
	{
		Connected(window =>
		{
			Play(window, clip);
			// The player's clock moves the position one second per tick, so this takes about two
			// seconds of WaitFor's ten.
			WaitFor(() => Control<GroupBox>(window, "grpPlayback").Text == "Playback (00:00:02)", "two seconds in");
		});
	}

	static void PlaylistButtons()
	{
		Connected(window =>
		{
			Play(window, clip);
			// The controller appends to its own list at once, but the window's rows change only
			// when Refresh is clicked.
			Controller(window).MediaPlaylist.Add(second);		// What Add... does with the dialog's file.
			Click(window, "btnPlaylistRefresh");
			Check(Items(window, "lsbPlaylist") == "> " + clip + "," + second, "added");
			Click(window, "btnPlaylistRemove");					// No row chosen: nothing goes.
			Check(Items(window, "lsbPlaylist") == "> " + clip + "," + second, "nothing removed");
			Control<ListBox>(window, "lsbPlaylist").SelectedIndex = 1;
			Click(window, "btnPlaylistSelect");
			WaitFor(() => Text(window, "txtPlayingFilename") == second, "the selected item plays");
			// After Select, the "> " mark moves to row 1, the item now playing.
			Check(Items(window, "lsbPlaylist") == clip + ",> " + second, "selected");
			Control<ListBox>(window, "lsbPlaylist").SelectedIndex = 0;
			Click(window, "btnPlaylistRemove");
			Check(Items(window, "lsbPlaylist") == "> " + second, "removed");
			// Start has the player play and send its own playlist, which shows the removal.
			Click(window, "btnEventsClear");
			// With row 0 removed, the player's active index drops from 1 to 0, and Start reopens
			// index 0, which is now second.
			Click(window, "btnPlaylistStart");
			WaitFor(() => Log(window).StartsWith("PlaylistOpened,"), "the player's playlist");
			Check(Items(window, "lsbPlaylist") == "> " + second, "the player's playlist: " + Items(window, "lsbPlaylist"));
			Click(window, "btnClear");
			Check(Items(window, "lsbPlaylist") == "", "cleared");
		});
	}

	static void TracksSwitch()
	{
		Connected(window =>
		{
			Play(window, clip);
			// Row 2 of each combo is the player's index 1: clip.ogg for audio and clip.srt for
			// subtitles.
			Control<ComboBox>(window, "cmbPlayingAudio").SelectedIndex = 2;
			Control<ComboBox>(window, "cmbPlayingSubtitle").SelectedIndex = 2;
			// The player resends its lists, so the checks read the player's own choice rather than
			// just what was clicked.
			AskPlayer(window);
			Check(Selected(window, "cmbPlayingAudio") == 2 && Selected(window, "cmbPlayingSubtitle") == 2, "the player's tracks");
		});
	}

	static void SubtitlesOff()
	{
		Connected(window =>
		{
			Play(window, clip);									// A subtitle is on.
			// Row 0 is "(None)", which the subtitle list's lowest index, -1, stands for; the
			// player answers "clip.ass|clip.srt|-1", and Fill keeps -1.
			Control<ComboBox>(window, "cmbPlayingSubtitle").SelectedIndex = 0;
			AskPlayer(window);
			Check(Items(window, "cmbPlayingSubtitle") == "(None),clip.ass,clip.srt" && Selected(window, "cmbPlayingSubtitle") == 0, "the player's subtitles are off");
		});
	}

	static void CloseMpcHc()
	{
		MainWindow window = Connect();
		Click(window, "btnExit");
		// Both waits are needed: the window going away and the player's process ending are two
		// separate results.
		WaitFor(() => window.IsDisposed, "the sample closes");
		WaitFor(() => Players() == 0, "the player ends");
	}

	static void ClosingEndsPlayer()
	{
		MainWindow window = Connect();
		window.Close();
		WaitFor(() => Players() == 0, "the player ends");
	}

	static void LogClear()
	{
		Connected(window =>
		{
			Click(window, "btnEventsClear");
			Check(Log(window) == "", Log(window));
		});
	}

	#endregion

	#region The rules

	static void PipeInName()
	{
		// The name is sent as "a\|b.wav"; the player splits only on unescaped '|' and unescapes,
		// then escapes again in its answers, which the controller's Split undoes.
		string piped = Path.Combine(media, "a|b.wav");
		WriteWave(piped, 3);
		Connected(window =>
		{
			Play(window, piped);
			Check(Text(window, "txtPlayingTitle") == "a|b.wav" && Text(window, "txtPlayingFilename") == piped, Text(window, "txtPlayingFilename"));
			Check(Items(window, "lsbPlaylist") == "> " + piped, Items(window, "lsbPlaylist"));
		});
	}

	static void ListsRefuseBadIndexes()
	{
		// This controller never connects: every list is empty and Send sends nothing, so only the
		// index checks are under test.
		MPCHCController controller = new MPCHCController();
		// Audio's lowest index is 0; ArgumentOutOfRangeException derives from ArgumentException,
		// so Throws accepts it.
		Throws<ArgumentException>(() => controller.MediaAudioTracks.SelectedIndex = -1, "audio -1");
		Throws<ArgumentOutOfRangeException>(() => controller.MediaSubtitleTracks.SelectedIndex = -2, "subtitles -2");
		// SelectedIndex starts at -1, so ++ sets 0, which is not below the empty list's Count of
		// 0.
		Throws<ArgumentOutOfRangeException>(() => controller.MediaPlaylist.SelectedIndex++, "playlist past its end");
		Throws<ArgumentOutOfRangeException>(() => controller.MediaPlaylist.Remove(-1), "remove -1");
	}

	static void AppRunWithoutPlayer()
	{
		// The key is opened writable so ExePath can be replaced and then restored in the finally
		// block.
		using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\MPC-HC\MPC-HC", true))
		{
			object exePath = key.GetValue("ExePath");
			key.SetValue("ExePath", Path.Combine(media, "no-such-player.exe"));
			try
			{
				// Process.Start fails on the missing file before any wait starts;
				// Throws<Exception> accepts whatever type it throws.
				Throws<Exception>(() => new MPCHCController().AppRun(), "AppRun");
			}
			finally
			{
				key.SetValue("ExePath", exePath);
			}
		}
	}

	#endregion

	#region Helpers

	/// <summary>
	/// Shows a new main window and clicks Open MPC-HC.
	/// </summary>
	static MainWindow Connect()
	{
		MainWindow window = new MainWindow();
		window.Show();
		Click(window, "btnRun");
		// The log must be exactly "Connected", so a fresh window whose only entry is the connect
		// is required.
		WaitFor(() => Log(window) == "Connected", "Connected");
		return window;
	}

	/// <summary>
	/// Runs a job in a connected main window, then closes the window, which ends the player.
	/// </summary>
	static void Connected(Action<MainWindow> job)
	{
		MainWindow window = Connect();
		try
		{
			job(window);
		}
		finally
		{
			// Closing in finally ends the player even when the job throws, so a failed test leaves
			// no slave process for the next one.
			window.Close();
		}
	}

	/// <summary>
	/// Does what Play File... does with the dialog's file, and waits until the window shows it.
	/// </summary>
	static void Play(MainWindow window, string path)
	{
		Controller(window).MediaOpen(path);
		WaitFor(() => Log(window).StartsWith("PlaylistOpened,"), "PlaylistOpened");
	}

	/// <summary>
	/// Has the player send its tracks and playlist, and waits until the window shows them.
	/// </summary>
	static void AskPlayer(MainWindow window)
	{
		// Clearing first means the PlaylistOpened waited for below can only come from this answer.
		Click(window, "btnEventsClear");
		MethodInfo send = typeof(MPCHCController).GetMethod("Send", BindingFlags.NonPublic | BindingFlags.Instance);
		// The playlist is asked for last; the controller raises PlaylistOpened on its answer, so
		// both track lists are filled by then.
		foreach (uint command in new uint[] { 0xA0003001, 0xA0003000, 0xA0003003 })	// GETAUDIOTRACKS, GETSUBTITLETRACKS, GETPLAYLIST
			send.Invoke(Controller(window), new object[] { command, "" });
		WaitFor(() => Log(window).StartsWith("PlaylistOpened"), "the player's answer");
	}

	static void WaitFor(Func<bool> condition, string what)
	{
		// The condition is tested before each pump; DoEvents lets the player's window messages
		// reach the controller on this thread, every 20 ms for up to 10 s.
		for (DateTime until = DateTime.Now.AddSeconds(10); !condition(); Thread.Sleep(20))
		{
			if (DateTime.Now > until)
				throw new Exception("timed out waiting for " + what);
			Application.DoEvents();
		}
	}

	static void Check(bool condition, string what)
	{
		if (!condition)
			throw new Exception("wrong: " + what);
	}

	static void Throws<T>(Action action, string what) where T : Exception
	{
		try
		{
			// Only an exception of type T ends Throws quietly; any other type escapes as it is,
			// and no exception at all is reported below.
			action();
		}
		catch (T)
		{
			return;
		}
		throw new Exception(what + " did not throw " + typeof(T).Name);
	}

	static object Field(MainWindow window, string name)
	{
		// GetField returns null for a name the class lacks, and the call then throws, failing the
		// test.
		return typeof(MainWindow).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(window);
	}

	static MPCHCController Controller(MainWindow window)
	{
		return (MPCHCController)Field(window, "mpchcApp");
	}

	static T Control<T>(MainWindow window, string name) where T : Control
	{
		// Find searches every nested child; [0] throws when no control has the name.
		return (T)window.Controls.Find(name, true)[0];
	}

	static void Click(MainWindow window, string name)
	{
		Control<Button>(window, name).PerformClick();
	}

	static string Text(MainWindow window, string name)
	{
		return Control<Control>(window, name).Text;
	}

	static int Selected(MainWindow window, string name)
	{
		return Control<ComboBox>(window, name).SelectedIndex;
	}

	/// <summary>
	/// A list box's or combo's rows, joined with commas.
	/// </summary>
	static string Items(MainWindow window, string name)
	{
		Control control = Control<Control>(window, name);
		// A control that is neither a ListBox nor a ComboBox fails the cast.
		System.Collections.IList items = control is ListBox ? (System.Collections.IList)((ListBox)control).Items : ((ComboBox)control).Items;
		List<string> rows = new List<string>();
		foreach (object item in items)
			rows.Add(item.ToString());
		return string.Join(",", rows.ToArray());
	}

	/// <summary>
	/// The event log's entries, newest first, without their times.
	/// </summary>
	static string Log(MainWindow window)
	{
		List<string> rows = new List<string>();
		foreach (object entry in Control<ListBox>(window, "lsbEvents").Items)
			rows.Add(entry.ToString().Substring("00:00:00: ".Length));
		return string.Join(",", rows.ToArray());
	}

	/// <summary>
	/// Which playback buttons are enabled: Play, Pause, Stop, Forward, Backward, Next, Previous.
	/// </summary>
	static string Buttons(MainWindow window)
	{
		StringBuilder enabled = new StringBuilder();
		foreach (string name in new string[] { "Play", "Pause", "Stop", "Forward", "Backward", "Next", "Previous" })
			enabled.Append(Control<Button>(window, "btnPlayback" + name).Enabled ? '1' : '0');
		return enabled.ToString();
	}

	/// <summary>
	/// The position in the Playback group's title, in seconds.
	/// </summary>
	static int Position(MainWindow window)
	{
		string title = Control<GroupBox>(window, "grpPlayback").Text;
		// In "Playback (00:00:02)" the time starts after the ten characters "Playback (" and is
		// eight long, giving 2; a title no longer than "Playback ()" gives -1.
		return title.Length > "Playback ()".Length ? (int)TimeSpan.Parse(title.Substring(10, 8)).TotalSeconds : -1;
	}

	/// <summary>
	/// How many player stand-ins run in slave mode.
	/// </summary>
	static int Players()
	{
		int count = 0;
		// Every directory under /proc is checked, numbered or not; a cmdline file holds the
		// arguments separated by NUL, so the text matches a process started with mpc-hc.exe
		// followed by /slave.
		foreach (string process in Directory.GetDirectories("/proc"))
			try
			{
				// A process can end between listing and reading, and its read then throws
				// IOException, which just skips it.
				if (File.ReadAllText(Path.Combine(process, "cmdline")).Contains("mpc-hc.exe\0/slave"))
					count++;
			}
			catch (IOException)
			{
			}
		return count;
	}

	/// <summary>
	/// Writes a silent 8 kHz, 8-bit mono WAV file of the given length.
	/// </summary>
	static void WriteWave(string path, int seconds)
	{
		using (BinaryWriter writer = new BinaryWriter(File.Create(path)))
		{
			int size = 8000 * seconds;
			writer.Write(Encoding.ASCII.GetBytes("RIFF"));
			// RIFF's size counts what follows it: 4 for "WAVE", 8 + 16 for the fmt chunk, 8 for
			// the data header, then the data.
			writer.Write(36 + size);
			writer.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
			writer.Write(16);
			writer.Write((short)1);								// PCM
			writer.Write((short)1);								// mono
			writer.Write(8000);									// samples a second
			writer.Write(8000);									// bytes a second
			writer.Write((short)1);								// bytes a sample
			writer.Write((short)8);								// bits a sample
			writer.Write(Encoding.ASCII.GetBytes("data"));
			writer.Write(size);
			writer.Write(new byte[size]);
		}
	}

	#endregion
}
