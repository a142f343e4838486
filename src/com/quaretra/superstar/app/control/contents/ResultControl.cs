/*
 * Prepares result-screen image assets and per-judgement note counters. The three path properties
 * combine a localized URL string with a language-specific file name and build a new DownloadPath
 * on every read. Open registers the note-title and failed image paths, creates one Note per
 * NOTE_TYPE value below MaxNum, and registers each note's image path. ClearNoteList resets the
 * notes for reuse, and Close drops the list.
 */
using com.quaretra.superstar.client.model.type;
using com.quaretra.superstar.client.model.account;
using com.quaretra.superstar.client.model.history;

using System;


namespace com.quaretra.superstar.app.control.contents
{
public class ResultControl
{

#region Path
	/// <summary>
	/// A new path object is built on every read, unlike the per-note path, which is cached.
	/// </summary>
	public static	WWWFile.DownloadPath	NoteTitleImageDownloadPath
	{
		get
		{
			string	url = LocaleControl.GetString( 100703015 );
			string	file = AssetControl.MakeResultNoteTitle( LocaleControl.LanguageData );
			return new WWWFile.DownloadPath( url, file, UriQuery.ExtractQueryText( url ) );
		}
	}

	public static	WWWFile.DownloadPath	ClearedImageDownloadPath
	{
		get
		{
			string	url = LocaleControl.GetString( 100703018);
			string	file = AssetControl.MakeResultCleared( LocaleControl.LanguageData );
			return new WWWFile.DownloadPath( url, file, UriQuery.ExtractQueryText( url ) );
		}
	}

	public static	WWWFile.DownloadPath	FailedImageDownloadPath
	{
		get
		{
			string	url = LocaleControl.GetString( 100703019 );
			string	file = AssetControl.MakeResultFailed( LocaleControl.LanguageData );
			return new WWWFile.DownloadPath( url, file, UriQuery.ExtractQueryText( url ) );
		}
	}
#endregion Path

#region New Note

	/// <summary>
	/// MaxNum is not a note type; it is the count of 4 used as the list size and the loop bound in
	/// Open.
	/// </summary>
	public enum	NOTE_TYPE
	{
		SuperPerfect = 0,
		Perfect,
		Good,
		Miss,
		MaxNum,
	};

	public class Note
	{
		public Note( int index )
		{
			Index = index;
			// The localized string id is offset by index, so each note type reads its own
			// consecutive id, starting from SuperPerfect at 0.
			NoteURL = LocaleControl.GetString(100703011 + index);
			NotePath = AssetControl.MakeResultNoteType(index, LocaleControl.LanguageData);
			Count = 0;
			IsBest = false;

			
		}

		private WWWFile.DownloadPath NoteImageDownloadPath_;
		
		public int		Index	{ get; private set; }
		public string	NoteURL	{ get; private set; }
		public string	NotePath	{ get; private set; }
		public int		Count	{ get; set; }
		public bool		IsBest	{ get; set; }
	
		public WWWFile.DownloadPath NoteImageDownloadPath
		{
			get
			{
				if(NoteImageDownloadPath_ == null)
				{
					NoteImageDownloadPath_ = new WWWFile.DownloadPath(
						NoteURL,
						NotePath,
						UriQuery.ExtractQueryText(NoteURL)
					);
				}
				
				return NoteImageDownloadPath_;
			}
		}
	}

	public static FastArray<Note> NoteList { get; private set; }

	public static bool IsOpened { get; private set; }

	public static void Open()
	{
		Close();

		IsOpened = true;

		AssetControl.AddDownloadPath(	NoteTitleImageDownloadPath	);
		AssetControl.AddDownloadPath(	FailedImageDownloadPath		);

		// Notes are added in index order, so position i holds the note whose Index is i until the
		// list is reordered.
		NoteList = new FastArray<Note>( (int)NOTE_TYPE.MaxNum );
		for( int i = 0; i < (int)NOTE_TYPE.MaxNum; i++ )
		{
			Note note = new Note( i );
			NoteList.Add( note );
			AssetControl.AddDownloadPath( note.NoteImageDownloadPath  );
		}
	}

	/// <summary>
	/// This needs Open first; NoteList is null otherwise and the loop would throw.
	/// </summary>
	public static void ClearNoteList()
	{
		for( int i = 0; i < NoteList.Count; i++)
		{
			Note note = NoteList[i];
			note.Count = 0;
			note.IsBest = false;
		}

		// The sort restores ascending Index order, which is NOTE_TYPE order, whatever order the
		// list was left in.
		NoteList.Sort
		(
		( l, r )
		=>
		{
			if	   (l.Index > r.Index) return +1;
			else if(l.Index < r.Index) return -1;
			else					  return +0;
		}
		);
	}

	public static void Close()
	{
		if ( IsOpened == false )
		{
			return;
		}

		// Calling Close again returns early because IsOpened is already false.
		IsOpened	 = false;
		NoteList	 = null;
	}
#endregion New Note
}

}
