/*
 * Caches the daily attendance rewards for the current month, keyed by day of month. Each Data
 * gathers up to five valid reward items from its row. It then decides which icon, quantity and
 * download path should represent the day as its header. GiftBoxCode is a static setting read while
 * the Data objects are built, so it should be set before Open or Refresh. Refresh rebuilds the map
 * in place after Open.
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
public class AttendanceControl {
  private const string CLASSNAME = "AttendanceControl";

  public class Data {
    private AttendanceData Raw;

    /// <summary>
    /// Raw and Item are set before the header logic because the BIRTH_DAY case reads Birthday and
    /// the default case reads Item.
    /// </summary>
    public Data(AttendanceData raw) {
      Raw = raw;

      Item = new List<PackageItem>();
      AddItem(raw.iconType1, raw.icon1, raw.quantity1);
      AddItem(raw.iconType2, raw.icon2, raw.quantity2);
      AddItem(raw.iconType3, raw.icon3, raw.quantity3);
      AddItem(raw.iconType4, raw.icon4, raw.quantity4);
      AddItem(raw.iconType5, raw.icon5, raw.quantity5);

      // Stays 0 unless the header is taken from the first reward item.
      HeaderQuantity = 0;

      if (raw.headerIconType.HasValue) {
        HeaderIconType = (IconType)raw.headerIconType.Value;
        // GIFT_BOX uses the shared GiftBoxCode and BIRTH_DAY uses the row's birthday value. Any
        // other type is replaced by the first reward item's type, icon, quantity and path.
        switch (HeaderIconType) {
          case IconType.GIFT_BOX:
            HeaderIcon = AttendanceControl.GiftBoxCode;
            break;
          case IconType.BIRTH_DAY:
            // When the row has no birthday value, HeaderIcon keeps its default of 0 and the
            // extra-resource lookup below runs with 0.
            var birthday = Birthday;
            if (birthday.HasValue) {
              HeaderIcon = birthday.Value;
            }
            break;
          default:
            // Item is empty when no slot was valid; no header item is taken then.
            var header = Item.Count > 0 ? Item[0] : null;
            if (header != null) {
              HeaderIconType = (IconType)header.IconType.Value;
              HeaderIcon = header.Icon.Value;
              HeaderQuantity = header.Quantity.Value;
              HeaderIconDownloadPath = header.IconDownloadPath;
            } // if
            break;
        } // switch

        // In every case where headerIconType is set, including the default case, an extra resource
        // marked as an icon overrides the header's download path.
        var extraResource = ExtraResourceControl.Find(HeaderIcon);
        if (extraResource != null && extraResource.IsIcon == true) {
          HeaderIconDownloadPath = extraResource.DownloadPath;
        } // if
      } else {
        // Without a headerIconType, the first valid reward item becomes the header and no
        // extra-resource lookup is made. With no valid item, every header property keeps its
        // default.
        var header = Item.Count > 0 ? Item[0] : null;
        if (header != null) {
          HeaderIconType = (IconType)header.IconType.Value;
          HeaderIcon = header.Icon.Value;
          HeaderQuantity = header.Quantity.Value;
          HeaderIconDownloadPath = header.IconDownloadPath;
        } // if
      } // if
    }

    public short Code {
      get { return Raw.code; }
    }

    public short Months {
      get { return Raw.months; }
    }

    public short Days {
      get { return Raw.days; }
    }

    public short? Birthday {
      get { return Raw.birthday; }
    }

    public IconType HeaderIconType {
      get;
      private set;
    }

    public short HeaderIcon {
      get;
      private set;
    }

    public int HeaderQuantity {
      get;
      private set;
    }

    public WWWFile.DownloadPath HeaderIconDownloadPath {
      get;
      private set;
    }

    public List<PackageItem> Item {
      get;
      private set;
    }

    /// <summary>
    /// Appends to Item only when PackageItem reports the slot valid, so empty slots leave no entry
    /// and the list may end up empty.
    /// </summary>
    void AddItem(short? iconType, short? icon, int? quantity) {
      var item = new PackageItem(iconType, icon, quantity);
      if (item.IsValid) {
        Item.Add(item);
      }
    }
  }

  /// <summary>
  /// Settable from outside. Read when a row's header type is GIFT_BOX.
  /// </summary>
  public static short GiftBoxCode {
    get;
    set;
  }

  // key : days
  public static Dictionary<short, Data> Map {
    get;
    private set;
  }

  public static bool IsOpened {
    get;
    private set;
  }

  /// <summary>
  /// Closes first so a repeated Open starts from an empty map. The capacity is the number of days
  /// in the current month, for example 29 for February of a leap year.
  /// </summary>
  public static void Open() {
    Close();
    IsOpened = true;

    var now = TimeControl.CurrentTime;
    int size = DateTime.DaysInMonth(now.Year, now.Month);
    Map = new Dictionary<short, Data>(size);

    // 출석으로 표시될 데이터를 캐쉬용 맵에 저장한다.
    foreach (var keyValue in Storage<short, AttendanceData>.KeyValues) {
      if (keyValue.Value.months == now.Month) {
        Data data = new Data(keyValue.Value);
        // Keyed by the days column. Two rows for the same day in the same month would make
        // Dictionary.Add throw.
        Map.Add(keyValue.Value.days, data);
      } // if
    } // foreach
  }

  /// <summary>
  /// Rebuilds the same map from the current time without changing IsOpened. Map must exist, so this
  /// must follow Open.
  /// </summary>
  public static void Refresh() {
    var now = TimeControl.CurrentTime;
    int size = DateTime.DaysInMonth(now.Year, now.Month);

    Map.Clear();

    // 출석으로 표시될 데이터를 캐쉬용 맵에 저장한다.
    foreach (var keyValue in Storage<short, AttendanceData>.KeyValues) {
      if (keyValue.Value.months == now.Month) {
        Data data = new Data(keyValue.Value);
        Map.Add(keyValue.Value.days, data);
      } // if
    } // foreach
  }

  /// <summary>
  /// Returns null when the control is closed or when no reward row exists for that day of the
  /// current month.
  /// </summary>
  public static Data Find(short day) {
    Data data;
    if (IsOpened && Map.TryGetValue(day, out data)) {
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
