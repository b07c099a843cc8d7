using System;
using System.Collections;
using System.Collections.Generic;

namespace SeelWorks.MPCHC
{
	/// <summary>
	/// What MPC-HC plays, as its NOWPLAYING notification tells it.
	/// </summary>
	public class MediaItem
	{
		public readonly string Title;
		public readonly string Author;
		public readonly string Description;
		public readonly string Filename;
		public readonly TimeSpan Duration;

		public MediaItem(string title, string author, string description, string filename, int seconds)
		{
			Title = title;
			Author = author;
			Description = description;
			Filename = filename;
			Duration = new TimeSpan(0, 0, seconds);
		}

		/// <summary>
		/// True while nothing is loaded.
		/// </summary>
		public bool IsEmpty
		{
			get { return Filename.Length == 0; }
		}
	}

	/// <summary>
	/// A list that MPC-HC keeps (audio tracks, subtitle tracks, the playlist) with its active
	/// index; setting SelectedIndex tells MPC-HC.
	/// </summary>
	public class MediaList : IEnumerable<string>
	{
		protected MPCHCController _owner;
		protected List<string> _items = new List<string>();
		protected int _selected = -1;					// -1: none active.
		private uint _setCommand;
		private int _lowest;							// The lowest index SelectedIndex takes.

		internal MediaList(MPCHCController owner, uint setCommand, int lowest)
		{
			_owner = owner;
			_setCommand = setCommand;
			_lowest = lowest;
		}

		public int Count
		{
			get { return _items.Count; }
		}

		public string this[int index]
		{
			get { return _items[index]; }
		}

		public int SelectedIndex
		{
			get { return _selected; }
			set
			{
				if (value < _lowest || value >= _items.Count)
					throw new ArgumentOutOfRangeException("value", value, "No such item.");
				_selected = value;
				_owner.Send(_setCommand, value.ToString());
			}
		}

		/// <summary>
		/// Refills the list in place from MPC-HC's answer: the items, then the active index
		/// (-1 none; -2, no file, is taken as none too).
		/// </summary>
		internal void Fill(string[] args)
		{
			_items.Clear();
			_items.AddRange(args);
			_items.RemoveAt(_items.Count - 1);
			_selected = Math.Max(int.Parse(args[args.Length - 1]), -1);
		}

		public IEnumerator<string> GetEnumerator()
		{
			return _items.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}

	/// <summary>
	/// MPC-HC's playlist. Each change is sent to MPC-HC and made to this list at once, so a caller
	/// sees it before MPC-HC next sends the playlist.
	/// </summary>
	public class MediaPlaylist : MediaList
	{
		internal MediaPlaylist(MPCHCController owner)
			: base(owner, MPCHCController.CMD_SETINDEXPLAYLIST, -1)
		{
		}

		/// <summary>
		/// Appends a file; it does not start playing.
		/// </summary>
		public void Add(string path)
		{
			_items.Add(path);
			_owner.Send(MPCHCController.CMD_ADDTOPLAYLIST, MPCHCController.Escape(path));
		}

		public void Remove(int index)
		{
			if (index < 0 || index >= _items.Count)
				throw new ArgumentOutOfRangeException("index", index, "No such item.");
			_items.RemoveAt(index);
			// The items after it move up; when the active one goes, none is active.
			if (index == _selected)
				_selected = -1;
			else if (index < _selected)
				_selected--;
			_owner.Send(MPCHCController.CMD_REMOVEFROMPLAYLIST, index.ToString());
		}

		/// <summary>
		/// Empties the playlist; what plays goes on.
		/// </summary>
		public void Clear()
		{
			_items.Clear();
			_selected = -1;
			_owner.Send(MPCHCController.CMD_CLEARPLAYLIST, "");
		}

		/// <summary>
		/// Plays the active item, else the first.
		/// </summary>
		public void Start()
		{
			_owner.Send(MPCHCController.CMD_STARTPLAYLIST, "");
		}
	}
}
