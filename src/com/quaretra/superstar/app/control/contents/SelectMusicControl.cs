/*
 * Builds the flat slot list behind the music-selection screen. Open reuses or creates DisplayList
 * and DisplayMusicMap, then fills them in one of two ways. OPTION.None adds every enabled music in
 * order. OPTION.Sort adds one foldable header per group that has cleared music, then one locked
 * header for uncleared music; each header is followed by its music slots only when its folder tag
 * is in openFolders. DisplayMusicMap maps a music code to its slot index, and the search and find
 * methods scan DisplayList by slot type, open state or folder tag.
 */
using System;
using System.Collections.Generic;

using com.quaretra.superstar.app.view.common;
using com.quaretra.superstar.app.view.selectmusic;

using com.quaretra.superstar.client.db;
using com.quaretra.superstar.client.model.account;
using com.quaretra.superstar.client.model.type;
using com.quaretra.superstar.client.storage;

namespace com.quaretra.superstar.app.control.contents
{

public class SelectMusicControl
{
	/// <summary>
	/// Team folder tags are 100000 plus the group code, so group code 5 gives 100005. The
	/// fixed-term and locked tags lie outside that range, which lets FolderTagIsTeam tell them
	/// apart.
	/// </summary>
	public const int FOLDERTAG_TEAM_BASE	 = 100000;
	public const int FOLDERTAG_TEAM_END		 = 199999;
	public const int FOLDERTAG_FIXEDTERM	 = 200000;
	public const int FOLDERTAG_LOCKED		 = 300000;

	public static bool FolderTagIsTeam(int folderTag)
	{
		return ( FOLDERTAG_TEAM_BASE <= folderTag && folderTag <= FOLDERTAG_TEAM_END );
	}

	public static short FolderTagToGroupCode(int folderTag)
	{
		// The result is a group code only for team tags. Any other tag is truncated to a short;
		// for example, 300000 gives (short)200000, which is 3392.
		return( (short)( folderTag - FOLDERTAG_TEAM_BASE ) );
	}

	public static int GroupCodeToFolderTag(short teamCode)
	{
		// The short is widened to int before the base is added, so no truncation happens here.
		return( (int)( teamCode + FOLDERTAG_TEAM_BASE ) );
	}

	public static bool FolderTagIsFixedTerm(int folderTag)
	{
		return( folderTag == FOLDERTAG_FIXEDTERM );
	}

	public static bool FolderTagIsLocked(int folderTag)
	{
		return( folderTag == FOLDERTAG_LOCKED );
	}

	public enum CATEGORY
	{
		Default			= 0,
		Team,
		FixedTerm,
		Locked,
	}

	public enum TYPE
	{
		Header			= 0,
		Reward,
		Music,
	}

	/// <summary>
	/// Parent is the header slot for a music slot inside a folder. It is null for headers and for
	/// every slot in default mode.
	/// </summary>
	public abstract class Data
	{
		public Data(Slot parent)
		{
			Parent = parent;
		}
		
		public Slot Parent { get; private set; }
	}
	
	public class MusicData : Data
	{
		public MusicData(Slot parent, MusicControl.Data music)
		: base(parent)
		{
			Music = music;
		}
		
		public MusicControl.Data Music { get; private set; }
	}

	public class FoldableData : Data
	{
		public FoldableData(Slot parent, int folderTag, bool opened, int subSlotCount, int starCurrent, int starMax)
		: base(parent)
		{
			FolderTag           = folderTag;
			IsOpened            = opened;
			SubSlotCount        = subSlotCount;
			StarCurrent         = starCurrent;
			StarMax             = starMax;

		}
		
		public int FolderTag            { get; private set; }
		public bool IsOpened            { get; private set; }
		public int SubSlotCount         { get; private set; }
		public int StarCurrent          { get; private set; }
		public int StarMax              { get; private set; }
	}
	
	public class FoldableGroupData : FoldableData
	{
		public FoldableGroupData(Slot parent, int folderTag, bool opened, int subSlotCount, int starCurrent, int starMax, InventoryControl.GroupItem gi)
		: base(parent, folderTag, opened, subSlotCount, starCurrent, starMax)
		{
			GroupItem = gi;
		}

		public InventoryControl.GroupItem GroupItem { get; set; }
	}
	
	public class FoldableTailData : Data
	{
		public FoldableTailData(Slot parent)
		: base(parent)
		{
		}
	}

	public class FoldableRewardData : Data
	{
		public FoldableRewardData(Slot parent, SelectMusicReward.TYPE rewardType, int quantity)
		: base(parent)
		{
			RewardType          = rewardType;
			Quantity            = quantity;
		}

		public SelectMusicReward.TYPE RewardType	{ get; private set; }
		public int Quantity					{ get; private set; }

	}
	
	public class Slot
	{
		public Slot(CATEGORY category, TYPE type, Data data)
		{
			Category = category;
			Type = type;
			Data = data;
		}
		
		public CATEGORY Category	{ get; set; }
		public TYPE Type		{ get; set; }
		public Data Data		{ get; set; }

		/// <summary>
		/// A group item is returned only for a Team header whose Data is FoldableGroupData; every
		/// other slot gives null.
		/// </summary>
		public InventoryControl.GroupItem GroupItem
		{
			get
			{
				if (Category == CATEGORY.Team && Type == TYPE.Header)
				{
					FoldableGroupData fgd = Data as FoldableGroupData;
					if (fgd != null)
					{
						return fgd.GroupItem;
					}
				}

				return null;
			}
		}

		/// <summary>
		/// A slot typed Music whose Data is not MusicData also gives null.
		/// </summary>
		public MusicControl.Data Music
		{
			get
			{
				if (Type == TYPE.Music)
				{
					MusicData md = Data as MusicData;
					if (md != null)
					{
						return md.Music;
					}
				}

				return null;
			}
		}
	}
	
	public static FastArray<Slot> DisplayList { get; private set; }
	public static Dictionary<short, int> DisplayMusicMap { get; private set; }

	private const string CLASSNAME = "SelectMusicControl";

	public enum OPTION
	{
		None   = 0,
		Sort   = 1,
	}

	/// <summary>
	/// These values are bit flags that are ORed together. SEARCH_TYP_ALL (0xB) is header, music and
	/// reward, without tail. SearchIndex reads only the type bits and the opened and closed bits;
	/// the category bits have no effect there.
	/// </summary>
	public const int	SEARCH_TYP_HEADER	= 0x00000001;
	public const int	SEARCH_TYP_MUSIC	= 0x00000002;
	public const int	SEARCH_TYP_TAIL		= 0x00000004;
	public const int	SEARCH_TYP_REWARD	= 0x00000008;
	public const int	SEARCH_TYP_OBJECT	= 0x0000000B;
	public const int	SEARCH_TYP_ALL		= 0x0000000B;
	
	public const int	SEARCH_CAT_TEAM		= 0x00000010;
	public const int	SEARCH_CAT_DAYS		= 0x00000020;
	public const int	SEARCH_CAT_LOCK		= 0x00000040;
	public const int	SEARCH_CAT_CHAPTER	= 0x00000080;
	public const int	SEARCH_CAT_ALL		= 0x00000080;

	public const int	SEARCH_OPENED		= 0x00000100;
	public const int	SEARCH_CLOSED		= 0x00000200;
	public const int	SEARCH_OPENCLOSE	= 0x00000300;

	/// <summary>
	/// The existing containers are cleared and reused when present. On a first Open, or after
	/// Close, new ones are allocated, with the slot list sized at twice the enabled music count.
	/// </summary>
	public static void Open( OPTION option, Difficult difficult, int[] openFolders )
	{
		// スロットリストを初期化
		if ( DisplayList != null )
		{
			DisplayList.Clear();
		}
		else
		{
			DisplayList = new FastArray<Slot>( MusicControl.EnabledOrderList.Count * 2 );
		}

		// スロットリストを初期化
		if ( DisplayMusicMap != null )
		{
			DisplayMusicMap.Clear();
		}
		else
		{
			DisplayMusicMap = new Dictionary<short, int>( DisplayList.Capacity );
		}

		// Any other option value adds nothing, so both containers stay empty.
		switch ( option )
		{
			case OPTION.None:
				CollectDefault( difficult );
				break;
			
			case OPTION.Sort:
				CollectSorted( difficult, openFolders );
				break;
		}
	}

	/// <summary>
	/// After this, MusicCodeToDisplayIndex, SearchIndex and the find methods throw until Open runs
	/// again, because they read these fields without a null check.
	/// </summary>
	public static void Close()
	{
		DisplayList = null;
		DisplayMusicMap = null;
	}

	// 取得星数（全難易度）
	private static int GetStarCount( FastArray<MusicControl.Data> musics )
	{
		return GameControl.ExtractStarCount(
			musics,
			( Record record ) => GameControl.GetRecordStarCount( record )
		);
	}

	// 取得星数（指定難易度）
	private static int GetStarCountByDifficult( FastArray<MusicControl.Data> musics, Difficult difficult )
	{
		return GameControl.ExtractStarCount(
			musics,
			( Record record ) => GameControl.GetRecordStarCountByDifficult( record, difficult )
		);
	}

	// 開いているフォルダかどうか判定
	private static bool IsContains(int[] arr, int folderTag)
	{
		// A null array means no folder is open, and a tag of -1 never counts as open.
		if (arr != null && folderTag != -1)
		{
			for (int i = 0; i < arr.Length; ++i)
			{
				if (arr[i] == folderTag)
				{
					return true;
				}
			}
		}

		return false;
	}

#region Default 

	private static void CollectDefault( Difficult difficult )
	{
		// すべて
		for ( int i = 0; i < MusicControl.EnabledOrderList.Count; i++ )
		{
			MusicControl.Data md = MusicControl.EnabledOrderList[i];

			Slot slot = new Slot( SelectMusicControl.CATEGORY.Default, SelectMusicControl.TYPE.Music, new MusicData( null, md ) );
			// The index is recorded before Add, so it equals the slot's position. A duplicate
			// music code makes Dictionary.Add throw.
			DisplayMusicMap.Add( md.Code, DisplayList.Count );
			DisplayList.Add( slot );
		}
	}

#endregion

#region Sorted 

	private static void CollectSorted( Difficult difficult, int[] openFolders )
	{
		// Team folders come first and the locked folder last, which sets their order in
		// DisplayList.
		CollectSorted_Team( difficult, openFolders );
		CollectSorted_Locked( difficult, openFolders );
	}

	/// <summary>
	/// A Team folder takes music in the item's group that is cleared at the given difficulty, and a
	/// Locked folder takes music not cleared at it. So for one difficulty, a music lands in at most
	/// one of those two kinds. A null group item or group leaves the list empty.
	/// </summary>
	private static FastArray<MusicControl.Data> ExtractMusics( SelectMusicControl.CATEGORY category, InventoryControl.GroupItem gi, Difficult difficult)
	{
		FastArray<MusicControl.Data> musics = new FastArray<MusicControl.Data>(32);

		switch (category)
		{
			case SelectMusicControl.CATEGORY.Team:
				if (gi != null)
				{
					GroupControl.Data gd = gi.Group;
					if (gd != null)
					{
						// 指定しているグループコードかつ、クリアしている
						MusicControl.ExtractFromDisplayList(
							musics,
							( MusicControl.Data md ) => md.GroupCode == gd.Code && GameControl.IsCleared( md, difficult )
						);
					}
				}
				break;

			case SelectMusicControl.CATEGORY.FixedTerm:
				// 期間限定の楽曲
				MusicControl.ExtractFromDisplayList(
					musics,
					( MusicControl.Data md ) =>  md.IsFixedTerm
				);
				break;

			case SelectMusicControl.CATEGORY.Locked:
				MusicControl.ExtractFromDisplayList(
					musics,
					( MusicControl.Data md ) => !GameControl.IsCleared( md, difficult )
				);
				break;
		}
		return musics;
	}

	private static void CollectSorted_Team( Difficult difficult, int[] openFolders )
	{
		// The group list is refreshed before it is read, so folders follow the current inventory.
		InventoryControl.UpdateDisplayGroupList();
		for ( int i = 0; i < InventoryControl.DisplayGroupList.Count; i++ )
		{
			SelectMusicControl.CATEGORY category = CATEGORY.Team;
			InventoryControl.GroupItem	groupItem	= InventoryControl.DisplayGroupList[i];

			int folderTag = GroupCodeToFolderTag(groupItem.Group.Code);

			// 条件に合致する楽曲リストを作成。
			FastArray<MusicControl.Data> musics = ExtractMusics(category, groupItem, difficult );
			// Groups with no qualifying music get no header at all.
			if (0 < musics.Count)
			{
				int starCount = GetStarCountByDifficult( musics, difficult );
				// Each music counts for 3 stars at most, so a folder of 4 tracks gives a StarMax
				// of 12.
				int starMax = musics.Count * 3;
				bool isContain = IsContains(openFolders, folderTag);

				// Header
				var header = new Slot( SelectMusicControl.CATEGORY.Team, SelectMusicControl.TYPE.Header, new FoldableGroupData( null, folderTag, isContain, musics.Count, starCount, starMax, groupItem ) );
				DisplayList.Add( header );

				// 開いていない場合は楽曲も入れない
				// Music
				if (isContain)
				{
					for (int j = 0; j < musics.Count; ++j)
					{
						MusicControl.Data md = musics[j];
						// Music slots point back to their header through Parent and copy its
						// category.
						var slot = new Slot( header.Category, SelectMusicControl.TYPE.Music, new MusicData( header, md ) );
						DisplayMusicMap.Add(md.Code, DisplayList.Count);
						DisplayList.Add(slot);
					}
				}
			}
		}
	}

	/// <summary>
	/// Works like one pass of the team loop, with a single fixed tag and music selected by
	/// IsFixedTerm instead of by group and clear state.
	/// </summary>
	private static void CollectSorted_FixedTerm( Difficult difficult, int[] openFolders )
	{
		SelectMusicControl.CATEGORY category = CATEGORY.FixedTerm;
		int folderTag = FOLDERTAG_FIXEDTERM;

		// 条件に合致する楽曲リストを作成。
		FastArray<MusicControl.Data> musics = ExtractMusics( category, null, difficult );
		if ( 0 < musics.Count )
		{
			int starCount = GetStarCountByDifficult( musics, difficult );
			int starMax = musics.Count * 3;
			bool isContain = IsContains( openFolders, folderTag );

			// Header
			var header = new Slot( SelectMusicControl.CATEGORY.FixedTerm, SelectMusicControl.TYPE.Header, new FoldableData( null, folderTag, isContain, musics.Count, starCount, starMax ) );
			DisplayList.Add(header);

			// 開いていない場合は楽曲も入れない
			// Music
			if (isContain)
			{
				for (int j = 0; j < musics.Count; ++j)
				{
					MusicControl.Data md   = musics[j];
					var slot = new Slot(header.Category, SelectMusicControl.TYPE.Music, new MusicData( header, md ) );
					DisplayMusicMap.Add(md.Code, DisplayList.Count);
					DisplayList.Add(slot);
				}
			}
		}
	}

	/// <summary>
	/// Same pattern as the fixed-term folder, using the locked tag and uncleared music.
	/// </summary>
	private static void CollectSorted_Locked( Difficult difficult, int[] openFolders)
	{
		SelectMusicControl.CATEGORY category = CATEGORY.Locked;
		int folderTag = FOLDERTAG_LOCKED;

		// 条件に合致する楽曲リストを作成。
		FastArray<MusicControl.Data> musics = ExtractMusics( category, null, difficult );
		if ( 0 < musics.Count )
		{
			// 未クリア分なので星は 0
			int starCount = 0;
			int starMax = musics.Count * 3;
			bool isContain = IsContains( openFolders, folderTag );

			// Header
			var header = new Slot( SelectMusicControl.CATEGORY.Locked, SelectMusicControl.TYPE.Header, new FoldableData( null, folderTag, isContain, musics.Count, starCount, starMax ) );
			DisplayList.Add( header );

			// 開いていない場合は楽曲も入れない
			// Music
			if (isContain)
			{
				for (int j = 0; j < musics.Count; ++j)
				{
					MusicControl.Data md   = musics[j];
					var slot = new Slot(header.Category, SelectMusicControl.TYPE.Music, new MusicData( header, md ) );
					DisplayMusicMap.Add(md.Code, DisplayList.Count);
					DisplayList.Add(slot);
				}
			}
		}
	}
#endregion Sorted

	/// <summary>
	/// This returns -1 for music that has no slot, such as music inside a closed folder.
	/// </summary>
	public static int MusicCodeToDisplayIndex(short musicCode)
	{
		int index;
		if (DisplayMusicMap.TryGetValue(musicCode, out index))
		{
			return index;
		}

		return -1;
	}

	public static int SearchIndex(int start, int count, int searchFlags)
	{
		// last is clamped to the list length, so a start past the end returns -1 without reading
		// anything.
		int	last = Math.Min(start + count, DisplayList.Count);
		for(int i = start; i < last; ++i )
		{
			Slot s = DisplayList[i];


			if ((searchFlags & SEARCH_TYP_HEADER) == 0 && s.Type == TYPE.Header)
				continue;
			else if((searchFlags & SEARCH_TYP_MUSIC) == 0 && s.Type == TYPE.Music)
				continue;
			else if((searchFlags & SEARCH_TYP_REWARD) == 0 && s.Type == TYPE.Reward)
				continue;

			// Open/closed filtering applies only to slots carrying FoldableData; music and reward
			// slots are not filtered by it.
			FoldableData fd = s.Data as FoldableData;
			// Open and closed filtering affects only slots whose Data is FoldableData. For
			// example, flags without SEARCH_CLOSED skip every closed header.
			if  (fd != null && (searchFlags & SEARCH_OPENED) == 0 && fd.IsOpened)
				continue;
			else if(fd != null && (searchFlags & SEARCH_CLOSED) == 0 && fd.IsOpened == false)
				continue;

			// 条件通りなので、インデックスを返す。
			return i;
		}

		// 条件に合致しない
		return -1;
	}

	public static int FindFirstOpenedHeaderIndex(int start, int count)
	{
		// Music slots are excluded because the music type bit is not set, and closed headers are
		// excluded because SEARCH_CLOSED is absent.
		return SearchIndex(start, count, SEARCH_TYP_HEADER | SEARCH_CAT_ALL | SEARCH_OPENED);
	}

	public static int FindHeaderIndex( int folderTag )
	{
		for( int i = 0; i < DisplayList.Count; i++ )
		{
			Slot slot = DisplayList[i];
			// This cast relies on every header carrying FoldableData, which holds for all headers
			// built in this class.
			if( slot.Type == TYPE.Header && ((FoldableData)(slot.Data)).FolderTag == folderTag )
			{
				return i;
			}
		}

		return -1;
	}

	public static int FindMusicIndex( short musicCode)
	{
		for( int i = 0; i < DisplayList.Count; i++ )
		{
			Slot slot = DisplayList[i];
			// The cast relies on music slots carrying MusicData, which holds for every music slot
			// built here.
			if( slot.Type == TYPE.Music && ((MusicData)(slot.Data)).Music.Code == musicCode)
			{
				return i;
			}
		}
		
		return -1;
	}

	public static int ToFolderTag(MusicControl.Data md)
	{
		// When the selected music is the unlock mission's music at the selected difficulty, the
		// locked tag is returned without reading md. Otherwise the team tag comes from md's group
		// code.
		return ( GameControl.SelectedMusicCode == GameControl.UnlockMission.GetMusicCode( GameControl.SelectedDifficult ) ) ? SelectMusicControl.FOLDERTAG_LOCKED : GroupCodeToFolderTag(md.GroupCode);
	}
}

}
