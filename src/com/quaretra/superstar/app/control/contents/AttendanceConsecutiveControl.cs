/*
 * Caches the consecutive-attendance reward rows that belong to the current month. It keeps them in
 * two forms: a list sorted by consecutive-day count, and a map keyed by that count. Open marks the
 * control as opened and builds both. Refresh rebuilds them in place and needs Open to have run
 * first, because it clears the existing collections. Find and LastConsecutiveCount read the cached
 * results.
 */
using System;
using System.Collections.Generic;

using com.quaretra.superstar.app.control.contents.model;
using com.quaretra.superstar.client.model.asset;
using com.quaretra.superstar.client.model.type;
using com.quaretra.superstar.client.storage;

///
/// define : class
///
namespace com.quaretra.superstar.app.control.contents {
public class AttendanceConsecutiveControl {
  private const string CLASSNAME = "AttendanceConsecutiveControl";

  public class Data {
    private AttendanceConsecutiveData Raw;

    /// <summary>
    /// The reward item is kept only when PackageItem reports it valid. Otherwise Item stays null.
    /// </summary>
    public Data(AttendanceConsecutiveData raw) {
      Raw = raw;

      var item = new PackageItem(raw.iconType, raw.icon, raw.quantity);
      if (item.IsValid) {
        Item = item;
      }
    }

    public short Code {
      get { return Raw.code; }
    }

    public short Months {
      get { return Raw.months; }
    }

    public short Consecutive {
      get { return Raw.consecutive; }
    }

    public PackageItem Item {
      get;
      private set;
    }
  }

  // key : consecutiveCount
  public static Dictionary<short, Data> Map {
    get;
    private set;
  }

  public static FastArray<Data> DisplayList {
    get;
    private set;
  }

  public static bool IsOpened {
    get;
    private set;
  }

  public static void Open() {
    Close();
    IsOpened = true;
    
    // Only the starting capacity for both collections; it does not limit how many rows are kept.
    int arraySize = 10;
    Map = new Dictionary<short, Data>(arraySize);
    DisplayList = new FastArray<Data>(arraySize);

    var config = Storage<short, AttendanceConsecutiveData>.Find(0);

    foreach (var keyValue in Storage<short, AttendanceConsecutiveData>.KeyValues) {
      // 연속출석 보상테이블의 데이터를 현재월에 해당하는 보상만 선택하여 리스트에 캐쉬한다.
      if (keyValue.Value.months == TimeControl.CurrentTime.Month) {
        Data data = new Data(keyValue.Value);
        DisplayList.Add(data);
      } // if
    } // foreach

    // Ascending order by consecutive count, for example rows with 7, 3 and 14 become 3, 7, 14.
    // LastConsecutiveCount depends on this order.
    DisplayList.Sort((l, r) => { return l.Consecutive > r.Consecutive ? 1 : l.Consecutive < r.Consecutive ? -1 : 0; });

    for (int i = 0; i < DisplayList.Count; ++i) {
      Data item = DisplayList[i];
      // Dictionary.Add throws if two rows of the month share the same consecutive count.
      Map.Add(item.Consecutive, item);
    } // for
  }

  /// <summary>
  /// Clears and refills the existing collections without touching IsOpened. Map and DisplayList
  /// must already exist, so this must follow Open.
  /// </summary>
  public static void Refresh() {
    Map.Clear();
    DisplayList.Clear();

    var config = Storage<short, AttendanceConsecutiveData>.Find(0);
    
    foreach (var keyValue in Storage<short, AttendanceConsecutiveData>.KeyValues) {
      // 연속출석 보상테이블의 데이터를 현재월에 해당하는 보상만 선택하여 리스트에 캐쉬한다.
      if (keyValue.Value.months == TimeControl.CurrentTime.Month) {
        Data data = new Data(keyValue.Value);
        DisplayList.Add(data);
      } // if
    } // foreach

    DisplayList.Sort((l, r) => { return l.Consecutive > r.Consecutive ? 1 : l.Consecutive < r.Consecutive ? -1 : 0; });

    for (int i = 0; i < DisplayList.Count; ++i) {
      Data item = DisplayList[i];
      Map.Add(item.Consecutive, item);
    } // for
  }

  public static Data Find(short consecutive) {
    Data data;
    if (IsOpened && Map.TryGetValue(consecutive, out data)) {
      return data;
    }
    return null;
  }

  /// <summary>
  /// With the list sorted ascending, the last entry holds the largest count; with entries 3, 7, 14
  /// this returns 14. An empty list gives 0.
  /// </summary>
  public static int LastConsecutiveCount {
    get {
      return DisplayList.Count > 0 ? DisplayList[DisplayList.Count - 1].Consecutive : 0;
    }
  }

  public static void Close() {
    if (IsOpened) {
      IsOpened = false;
      Map = null;
      DisplayList = null;
    }
  }
}
}
