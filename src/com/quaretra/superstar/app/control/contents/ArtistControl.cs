/*
 * Builds an in-memory index of artist records, keyed by artist code, from the ArtistData storage
 * table. Each record is wrapped in a Data object that resolves localized text through
 * LocaleControl and looks up the artist's group row once. Open rebuilds the index from scratch,
 * and while doing so it registers four image download paths per artist with AssetControl. Find
 * only answers between Open and Close.
 */
using System;
using System.Collections.Generic;

using com.quaretra.superstar.client.model.asset;
using com.quaretra.superstar.client.model.type;
using com.quaretra.superstar.client.storage;

///
/// define : class
///
namespace com.quaretra.superstar.app.control.contents {
public class ArtistControl {
  private const string CLASSNAME = "ArtistControl";

  public class Data {
    private ArtistData Raw;
    private GroupData GroupRaw;

    /// <summary>
    /// Raw must be assigned first, because GroupCode reads Raw to find the group row. GroupName
    /// relies on this lookup having found a row.
    /// </summary>
    public Data(ArtistData raw) {
      Raw = raw;

      GroupRaw = Storage<short, GroupData>.Find(GroupCode);
    }

    public short Code {
      get { return Raw.code; }
    }

    public int Index {
      get { return Raw.index; }
    }

    /// <summary>
    /// Each read goes through LocaleControl, so the text follows whatever locale is active at the
    /// time of the call.
    /// </summary>
    public string Name {
      get { return LocaleControl.GetString(Raw.localeName); }
    }

    public short GroupCode {
      get { return Raw.group; }
    }

    public PositionType? Position {
      get { return Raw.position; }
    }

    public string Birthday {
      get { return LocaleControl.GetString(Raw.birthday); }
    }

    public string Debut {
      get { return LocaleControl.GetString(Raw.debut); }
    }

    public string DebutAlbum {
      get { return LocaleControl.GetString(Raw.debutAlbum); }
    }

    public bool IsProfileImage {
      get { return Raw.isProfileImage; }
    }


    public string GroupName {
      get { return LocaleControl.GetString(GroupRaw.localeName); }
    }

    WWWFile.DownloadPath NameImageDownloadPath_;
    /// <summary>
    /// Built on first access and then cached, so every later caller gets the same DownloadPath
    /// instance. The remote path comes from the row and the local file path from the artist code.
    /// </summary>
    public WWWFile.DownloadPath NameImageDownloadPath {
      get {
        if (NameImageDownloadPath_ == null) {
          string downloadPath = Raw.nameImage;
          string filePath = AssetControl.MakeArtistNameImageFilePath(Code);
          NameImageDownloadPath_ = new WWWFile.DownloadPath(downloadPath, filePath, UriQuery.ExtractQueryText(downloadPath), false);
        }
        return NameImageDownloadPath_;
      }
    }

    WWWFile.DownloadPath ProfileImageDownloadPath_;
    /// <summary>
    /// Same lazy caching as the name image, using the profile image column and its own local file
    /// path.
    /// </summary>
    public WWWFile.DownloadPath ProfileImageDownloadPath {
      get {
        if (ProfileImageDownloadPath_ == null) {
          string downloadPath = Raw.profileImage;
          string filePath = AssetControl.MakeProfileImageFilePath(Code);
          ProfileImageDownloadPath_ = new WWWFile.DownloadPath(downloadPath, filePath, UriQuery.ExtractQueryText(downloadPath), false);
        }
        return ProfileImageDownloadPath_;
      }
    }

    WWWFile.DownloadPath SmallEmptyImageDownloadPath_;
    /// <summary>
    /// Same lazy caching pattern, for the small placeholder image.
    /// </summary>
    public WWWFile.DownloadPath SmallEmptyImageDownloadPath {
      get {
        if (SmallEmptyImageDownloadPath_ == null) {
          string downloadPath = Raw.emptyImageSmall;
          string filePath = AssetControl.MakeArtistSmallEmptyFilePath(Code);
          SmallEmptyImageDownloadPath_ = new WWWFile.DownloadPath(downloadPath, filePath, UriQuery.ExtractQueryText(downloadPath), false);
        }
        return SmallEmptyImageDownloadPath_;
      }
    }

    WWWFile.DownloadPath LargeEmptyImageDownloadPath_;
    /// <summary>
    /// Same lazy caching pattern, for the large placeholder image.
    /// </summary>
    public WWWFile.DownloadPath LargeEmptyImageDownloadPath {
      get {
        if (LargeEmptyImageDownloadPath_ == null) {
          string downloadPath = Raw.emptyImageLarge;
          string filePath = AssetControl.MakeArtistLargeEmptyFilePath(Code);
          LargeEmptyImageDownloadPath_ = new WWWFile.DownloadPath(downloadPath, filePath, UriQuery.ExtractQueryText(downloadPath), false);
        }
        return LargeEmptyImageDownloadPath_;
      }
    }
  }

  public static bool IsOpened {
    get;
    private set;
  }

  public static Dictionary<short, Data> Map {
    get;
    private set;
  }

  /// <summary>
  /// Closing first means a second Open throws away the old map instead of adding to it. The map is
  /// pre-sized to the storage row count.
  /// </summary>
  public static void Open() {
    Close();
    IsOpened = true;

    int size = Storage<short, ArtistData>.Count;
    Map = new Dictionary<short, Data>(size);

    var linkedListNode = Storage<short, ArtistData>.First;
    while (linkedListNode != null) {
      var keyValue = linkedListNode.Value;
      // The walk advances to the next node before using the current one, so the loop body works
      // only with the key/value copy it already holds.
      linkedListNode = linkedListNode.Next;

      var data = new Data(keyValue.Value);
      Map.Add(keyValue.Key, data);

      // Reading the four properties here creates and caches every download path during Open.
      // AssetControl then receives the same instances that later callers will get.
      AssetControl.AddDownloadPath(data.NameImageDownloadPath);
      AssetControl.AddDownloadPath(data.ProfileImageDownloadPath);
      AssetControl.AddDownloadPath(data.SmallEmptyImageDownloadPath);
      AssetControl.AddDownloadPath(data.LargeEmptyImageDownloadPath);
    } // while
  }

  /// <summary>
  /// Returns null both when the control is closed and when the code is absent, so callers cannot
  /// tell the two apart.
  /// </summary>
  public static Data Find(short code) {
    Data data;
    if (IsOpened && Map.TryGetValue(code, out data)) {
      return data;
    }
    return null;
  }

  public static void Close() {
    if (IsOpened) {
      IsOpened = false;
      Map = null;
    }
  }
}
}
