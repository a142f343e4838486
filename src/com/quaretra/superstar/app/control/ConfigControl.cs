/*
 * Reads one game setting from the table of GameConfigData rows and returns it in the type the
 * caller asks for. The overload is chosen by the type of the default value passed in. Each
 * overload looks up the row by the key's short value and picks the typed field that suits the
 * return type. It falls back to the other numeric field where that makes sense. Whenever the row
 * is missing, has no usable value, or an exception is thrown, it logs a warning and returns the
 * caller's default. So callers never see an exception from these methods.
 */
using System;

using UnityEngine;

using com.quaretra.superstar.client.model.asset;
using com.quaretra.superstar.client.model.type;
using com.quaretra.superstar.client.storage;

///
/// define : class
///
namespace com.quaretra.superstar.app.control {
public static class ConfigControl {
  /// <summary>
  /// Integer reading: integerValue wins, and floatValue is used only when there is no integer. A
  /// float is truncated toward zero, so 2.9 gives 2 and -2.9 gives -2.
  /// </summary>
  public static int GetSafe(int defaultValue, GameConfig key) {
    try {
      // The GameConfig value is cast to short because the storage is keyed by short. Every
      // overload looks rows up the same way.
      GameConfigData data = Storage<short, GameConfigData>.Find((short)key);
      if (data != null) {
        if (data.integerValue.HasValue) {
          return data.integerValue.Value;
        } else if (data.floatValue.HasValue) {
          return (int)data.floatValue.Value;
        } // if
        // Reached only when the row exists but holds neither numeric field. The method then falls
        // through to return the default.
        Debug.LogWarningFormat("GameConfigData.integerValue.HasValue = false\nGameConfigData.floatValue.HasValue = false\nkey : {0}, defaultValue : {1}", key, defaultValue);
      } else {
        Debug.LogWarningFormat("GameConfigData = null\nkey : {0}, defaultValue : {1}", key, defaultValue);
      } // if : data != null
    } catch (Exception e) {
      Debug.LogWarning(e);
    }
    // The shared exit for every failure path: a missing row, a row without a usable field, or an
    // exception caught above.
    return defaultValue;
  }

  /// <summary>
  /// Same order as the int overload: integerValue first, then floatValue truncated toward zero.
  /// </summary>
  public static long GetSafe(long defaultValue, GameConfig key) {
    try {
      GameConfigData data = Storage<short, GameConfigData>.Find((short)key);
      if (data != null) {
        if (data.integerValue.HasValue) {
          return (long)data.integerValue.Value;
        } else if (data.floatValue.HasValue) {
          return (long)data.floatValue.Value;
        } // if
        Debug.LogWarningFormat("GameConfigData.integerValue.HasValue = false\nGameConfigData.floatValue.HasValue = false\nkey : {0}, defaultValue : {1}", key, defaultValue);
      } else {
        Debug.LogWarningFormat("GameConfigData = null\nkey : {0}, defaultValue : {1}", key, defaultValue);
      } // if : data != null
    } catch (Exception e) {
      Debug.LogWarning(e);
    }
    return defaultValue;
  }

  /// <summary>
  /// Same order as the int overload. Casting to short keeps only the low 16 bits in the default
  /// unchecked context, so a stored 70000 comes back as 4464.
  /// </summary>
  public static short GetSafe(short defaultValue, GameConfig key) {
    try {
      GameConfigData data = Storage<short, GameConfigData>.Find((short)key);
      if (data != null) {
        if (data.integerValue.HasValue) {
          return (short)data.integerValue.Value;
        } else if (data.floatValue.HasValue) {
          return (short)data.floatValue.Value;
        } // if
        Debug.LogWarningFormat("GameConfigData.integerValue.HasValue = false\nGameConfigData.floatValue.HasValue = false\nkey : {0}, defaultValue : {1}", key, defaultValue);
      } else {
        Debug.LogWarningFormat("GameConfigData = null\nkey : {0}, defaultValue : {1}", key, defaultValue);
      } // if : data != null
    }  catch (Exception e) {
      Debug.LogWarning(e);
    }
    return defaultValue;
  }

  /// <summary>
  /// The preference is reversed for floating-point results: floatValue comes first and integerValue
  /// is the fallback, so a row holding both returns its float.
  /// </summary>
  public static float GetSafe(float defaultValue, GameConfig key) {
    try {
      GameConfigData data = Storage<short, GameConfigData>.Find((short)key);
      if (data != null) {
        if (data.floatValue.HasValue) {
          return data.floatValue.Value;
        } else if (data.integerValue.HasValue) {
          return data.integerValue.Value;
        } // if
        Debug.LogWarningFormat("GameConfigData.floatValue.HasValue = false\nGameConfigData.integerValue.HasValue = false\nkey : {0}, defaultValue : {1}", key, defaultValue);
      } else {
        Debug.LogWarningFormat("GameConfigData = null\nkey : {0}, defaultValue : {1}", key, defaultValue);
      } // if : data != null
    } catch (Exception e) {
      Debug.LogWarning(e);
    }
    return defaultValue;
  }

  /// <summary>
  /// Same order as the float overload. The float is widened to double, which keeps its float
  /// precision; for example, 0.1f does not become exactly 0.1.
  /// </summary>
  public static double GetSafe(double defaultValue, GameConfig key) {
    try {
      GameConfigData data = Storage<short, GameConfigData>.Find((short)key);
      if (data != null) {
        if (data.floatValue.HasValue) {
          return (double)data.floatValue.Value;
        } else if (data.integerValue.HasValue) {
          return (double)data.integerValue.Value;
        } // if
        Debug.LogWarningFormat("GameConfigData.floatValue.HasValue = false\nGameConfigData.integerValue.HasValue = false\nkey : {0}, defaultValue : {1}", key, defaultValue);
      } else {
        Debug.LogWarningFormat("GameConfigData = null\nkey : {0}, defaultValue : {1}", key, defaultValue);
      } // if : data != null
    } catch (Exception e) {
      Debug.LogWarning(e);
    }
    return defaultValue;
  }

  /// <summary>
  /// An empty string counts as unset, the same as null. A row with "" makes the method log and
  /// return the default.
  /// </summary>
  public static string GetSafe(string defaultValue, GameConfig key) {
    try {
      GameConfigData data = Storage<short, GameConfigData>.Find((short)key);
      if (data != null) {
        if (!string.IsNullOrEmpty(data.stringValue)) {
          return data.stringValue;
        } // if
        Debug.LogWarningFormat("GameConfigData.stringValue = null or empty\nkey : {0}, defaultValue : {1}", key, defaultValue);
      } else {
        Debug.LogWarningFormat("GameConfigData = null\nkey : {0}, defaultValue : {1}", key, defaultValue);
      } // if : data != null
    } catch (Exception e) {
      Debug.LogWarning(e);
    }
    return defaultValue;
  }

  /// <summary>
  /// Only booleanValue is read. A row holding just a number or a string is treated as having no
  /// value.
  /// </summary>
  public static bool GetSafe(bool defaultValue, GameConfig key) {
    try {
      GameConfigData data = Storage<short, GameConfigData>.Find((short)key);
      if (data != null) {
        if (data.booleanValue.HasValue) {
          return data.booleanValue.Value;
        } // if
        Debug.LogWarningFormat("GameConfigData.booleanValue.HasValue = false\nkey : {0}, defaultValue : {1}", key, defaultValue);
      } else {
        Debug.LogWarningFormat("GameConfigData = null\nkey : {0}, defaultValue : {1}", key, defaultValue);
      } // if : data != null
    } catch (Exception e) {
      Debug.LogWarning(e);
    }
    return defaultValue;
  }

  /// <summary>
  /// A color may be stored either as an integer or as a hexadecimal string. The integer is tried
  /// first.
  /// </summary>
  public static Color32 GetSafe(Color32 defaultValue, GameConfig key) {
    try {
      GameConfigData data = Storage<short, GameConfigData>.Find((short)key);
      if (data != null) {
        if (data.integerValue.HasValue) {
          // The int is reinterpreted as uint before conversion, so a negative stored value keeps
          // its bit pattern instead of failing.
          return ((uint)data.integerValue.Value).ToColor32();
        } else if (!string.IsNullOrEmpty(data.stringValue)) {
          // The string is parsed as base 16. Text that is not valid hex throws a FormatException,
          // which the catch below turns into a logged warning and the default color.
          return Convert.ToUInt32(data.stringValue, 16).ToColor32();
        } // if
        Debug.LogWarningFormat("GameConfigData.integerValue.HasValue = false\nGameConfigData.stringValue = null or empty\nkey : {0}, defaultValue : {1}", key, defaultValue);
      } else {
        Debug.LogWarningFormat("GameConfigData = null\nkey : {0}, defaultValue : {1}", key, defaultValue);
      } // if : data != null
    } catch (Exception e) {
      Debug.LogWarning(e);
    }
    return defaultValue;
  }
}
}
