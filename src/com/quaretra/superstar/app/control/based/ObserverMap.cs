using System;
using System.Collections.Generic;

///
/// define : class
///
namespace com.quaretra.superstar.app.control.based {
/// <summary>
/// Static hub mapping an event type to its handlers. Every call is a no-op until Open and after
/// Close, so handlers registered before Open are dropped silently.
/// </summary>
public static class ObserverMap {
  private const string CLASSNAME = "ObserverMap";

  // Ids StoreControl notifies, as PromotionControl registers them; NORMAL_EVENTS has no number in the code (803 is free).
  public static class NOTIFY_ID { public const int REWARD_TO_DIAMOND = 502, CONSUME_TO_DIAMOND = 503, CONSUME_TO_GOLD = 504, NORMAL_EVENTS = 803; }

  public static Dictionary<int, LinkedList<Action<int, object>>> Map {
    get;
    private set;
  }

  /// <summary>
  /// 실행
  /// </summary>
  public static void Open() {
    Map = new Dictionary<int, LinkedList<Action<int, object>>>();
  }

  /// <summary>
  /// 종료
  /// </summary>
  public static void Close() {
    Map = null;
  }

  /// <summary>
  /// 실행여부
  /// </summary>
  public static bool IsOpened {
    get { return (null != Map); }
  }

  /// <summary>
  /// 핸들러 등록
  /// </summary>
  public static void Regist(int type, Action<int, object> action) {
    if (!IsOpened) {
      return; // 함수 종료
    }

    LinkedList<Action<int, object>> linkedList;
    if (!Map.TryGetValue(type, out linkedList)) {
      linkedList = new LinkedList<Action<int, object>>();
      Map.Add(type, linkedList);
    }

    // Null entries are pruned during the scan. A delegate already in the list throws, so each
    // handler runs at most once per notify.
    var nextNode = linkedList.First;
    while (nextNode != null) {
      var currentAction = nextNode.Value;
      if (currentAction == null) {
        var removeNode = nextNode;
        nextNode = nextNode.Next;
        linkedList.Remove(removeNode);
      } else {
        if (currentAction == action) {
          throw new Exception("DUPLICATE:" + type + ", action:" + action); // 예외 발생
        }
        nextNode = nextNode.Next;
      }
    }

    // Handlers are appended, so notification runs them in registration order.
    linkedList.AddLast(action);
  }

  /// <summary>
  /// 핸들러 등록 해제
  /// </summary>
  public static void Unregist(int type, Action<int, object> action) {
    if (!IsOpened) {
      return; // 함수 종료
    }

    LinkedList<Action<int, object>> linkedList;
    if (!Map.TryGetValue(type, out linkedList)) {
      return; // 함수 종료
    }

    var nextNode = linkedList.First;
    while (nextNode != null) {
      var currentAction = nextNode.Value;
      if (currentAction == null) {
        var removeNode = nextNode;
        nextNode = nextNode.Next;
        linkedList.Remove(removeNode);
      } else {
        // Delegate equality compares target and method, so an unregister needs an equal delegate,
        // not just the same lambda text.
        if (currentAction == action) {
          linkedList.Remove(nextNode);
          // An empty list takes its key out of the map, so NotifyObservers finds no entry for that
          // type.
          if (linkedList.Count == 0) {
            Map.Remove(type);
          }
          return; // 함수 종료
        }
        nextNode = nextNode.Next;
      }
    }
  }

  /// <summary>
  /// 타입별 등록 해제
  /// </summary>
  public static bool UnregistAllByType(int type) {
    if (!IsOpened) {
      return false; // 함수 종료
    }

    return Map.Remove(type);
  }

  /// <summary>
  /// 모두 등록 해제
  /// </summary>
  public static void UnregistAll() {
    if (!IsOpened) {
      return; // 함수 종료
    }

    Map.Clear();
  }

  /// <summary>
  /// 등록된 함수 호출
  /// </summary>
  public static void NotifyObservers(int type, object arg = null) {
    if (!IsOpened) {
      return; // 함수 종료
    }

    LinkedList<Action<int, object>> linkedList;
    if (!Map.TryGetValue(type, out linkedList)) {
      return; // 함수 종료
    }

    // A handler that removes its own node leaves it unlinked (its Next null): the walk then goes on
    // from the node that followed it before the call.
    var nextNode = linkedList.First;
    while (nextNode != null) {
      var currentAction = nextNode.Value;
      if (currentAction == null) {
        var removeNode = nextNode;
        nextNode = nextNode.Next;
        linkedList.Remove(removeNode);
      } else {
        var afterNode = nextNode.Next;
        currentAction(type, arg);
        nextNode = (nextNode.List != null) ? nextNode.Next : afterNode;
      }
    }
  }

  /// <summary>
  /// 등록된 함수 호출, 한번에 여러개의 타입
  /// </summary>
  public static void NotifyObserversMultiple(int[] types, object arg = null) {
    // A null types array throws here even when the hub is closed.
    for (int i = 0; i < types.Length; ++i) {
      NotifyObservers(types[i], arg);
    }
  }
}
}
