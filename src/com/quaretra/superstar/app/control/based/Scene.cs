using System;
using System.Collections.Generic;

using UnityEngine;

using com.quaretra.superstar.app.view;

///
/// define : class
///
namespace com.quaretra.superstar.app.control.based {
/// <summary>
/// Base class for a screen. Open wires the back, suspend and resume events and then calls OnOpen.
/// Update runs OnUpdate, then the state task, then the multiple tasks, once per call.
/// </summary>
public abstract class Scene {
  public MainView MainViewComponent {
    get;
    private set;
  }
  public bool IsOpened {
    get { return null != MainViewComponent; }
  }

  Action StateFunctor;  // real state functor
  event Action MultipleTasks;

  Dictionary<string, string> Capabilities_ = new Dictionary<string, string>();

  protected Scene() {
  }

  /// <summary>
  /// 화면 열기
  /// </summary>
  public void Open(MainView mainView) {
    // set main view
    MainViewComponent = mainView;

    // add event
    MainViewComponent.AddEvent(10001, (evt, go) => { Back(); });
    // Events 10002 and 10003 route to AppSuspend and AppResume.
    MainViewComponent.AddEvent(10002, (evt, go) => { AppSuspend(); });
    MainViewComponent.AddEvent(10003, (evt, go) => { AppResume(); });

    // on open
    OnOpen();
  }

  /// <summary>
  /// 화면 닫기
  /// </summary>
  public void Close() {
    // OnClose runs before the view is cleared, so overrides can still use MainViewComponent.
    OnClose();

    MainViewComponent = null;
    StateFunctor = null;
    MultipleTasks = null;
  }

  /// <summary>
  /// 화면 상태값
  /// </summary>
  public int State {
    get;
    private set;
  }

  /// <summary>
  /// 화면기능 처리
  /// </summary>
  public void Update() {
    OnUpdate();

    if (StateFunctor != null) {
      StateFunctor();
    }

    if (MultipleTasks != null) {
      MultipleTasks();
    }
  }

  /// <summary>
  /// 상태값 설정
  /// </summary>
  protected void SetState(int state) {
    State = state;
    // Changing state drops the previous state task, so a new one must be set with StateTask after
    // SetState.
    StateFunctor = null;
  }

  /// <summary>
  /// 매 프레임 한번씩 상태 동작
  /// </summary>
  protected void StateTask(Action task) {
    StateFunctor = task;
  }

  /// <summary>
  /// 다른 화면 열기
  /// </summary>
  public void SetStateOpenScene(SceneControl.SCENE_TYPE sceneType, SceneControl.OnOpenComplete callback = null, SceneControl.OnOpenChanging changing = null) {
    // State -1 marks that a scene change has been requested, and the state task is dropped before
    // the switch.
    State = -1;
    StateFunctor = null;
    SceneControl.OpenScene(sceneType, callback, changing);
  }

  /// <summary>
  /// 다중 상태 매 프레임 한번씩 처리
  /// </summary>
  protected void AddMultipleTask(Action task) {
    // Tasks stack as a multicast delegate. Adding the same task twice runs it twice per frame, and
    // each -= removes one copy.
    MultipleTasks += task;
  }

  /// <summary>
  /// 다중 상태 삭제
  /// </summary>
  protected void RemoveMultipleTask(Action task) {
    MultipleTasks -= task;
  }

  /// <summary>
  /// back 버튼
  /// </summary>
  public void Back() {
    OnBack();
  }

  /// <summary>
  /// 어플 pause 될 때
  /// </summary>
  public void AppSuspend() {
    OnAppSuspend();
  }

  /// <summary>
  /// 어플 resume 될 때
  /// </summary>
  public void AppResume() {
    OnAppResume();
  }

  protected virtual void OnOpen() {
  }

  protected virtual void OnClose() {
  }

  protected virtual void OnUpdate() {
  }

  protected virtual void OnBack() {
  }

  protected virtual void OnAppSuspend() {
  }

  protected virtual void OnAppResume() {
  }

  public Dictionary<string, string> Capabilities { get { return Capabilities_; } }
}
}
