/*
 * Tracks the player's progress through the tutorial and moves it forward one step at a time. The
 * current step is stored on the logged-in player through UserControl.TutorialStepValue.
 * PlayerPrefs keeps a device-side copy under a completion key and a step key, which Open seeds
 * with 0 and -1 when they are missing. NextState asks the server to record the next step, updates
 * the step on success and reports a TUTORIAL_RESULT to its callback. Synchronize chains NextState
 * with StoreByResult so the outcome is written back to PlayerPrefs. PlayTutorialAutoSync starts
 * the in-game tutorial play while the step is still negative.
 */
using App;
using UnityEngine;
using com.quaretra.superstar.client.model.type;
using static com.quaretra.superstar.client.Client;
using com.quaretra.superstar.app.control.based;
using com.quaretra.superstar.app.view.popup;
using com.quaretra.superstar.app.view.main;
using com.quaretra.superstar.app.view;
using System;

namespace com.quaretra.superstar.app.control.contents
{
    /// <summary>
    /// 튜토리얼 관련 컨트롤 클래스.
    /// </summary>
    public class TutorialControl
    {
        // __Constant values

        /** 클래스명 */
        private const string CLASSNAME = "TutorialControl";

        /** 튜토리얼 종료 여부 플래그 */
        private static string complete_flag = "TUTORIAL_COMPLETE";
        /** 튜토리얼 스텝 플래그 */
        private static string step_flag = "TUTORIAL_STEP";

        // __Attributes

        /** 선택된 튜토리얼 곡 번호 */
        public static short TutorialMusicCode { get; set; }

        /** 초기화 여부 */
        public static bool IsOpened { get; private set; }

        /// <summary>
        /// 초기화
        /// 
        /// __ PlayerPrefs에 튜토리얼 값이 없으면 기본값으로 셋팅한다.
        /// </summary>
        public static void Open()
        {
            // Close runs first, so reopening resets the mini-step flag to true and clears IsOpened
            // before it is set again.
            Close();
            IsOpened = true;

            // Defaults are written only on first run. If the completion key already exists, both
            // stored values are left as they are.
            if(false == PlayerPrefs.HasKey(complete_flag))
            {
                PlayerPrefs.SetInt(complete_flag, 0);
                PlayerPrefs.SetInt(step_flag, -1);
            }
        }

        /// <summary>
        /// 초기화 해제
        /// </summary>
        public static void Close()
        {
            miniStep = true;
            if(IsOpened)
            {
                IsOpened = false;
            }
        }

        /// <summary>
        /// 서버로 튜토리얼 과정 동기화.
        /// </summary>
        public static void Synchronize()
        {
            // StoreByResult is passed as the callback, so whatever NextState reports, including
            // AlreadyCompleted, is persisted to PlayerPrefs.
            NextState(TutorialControl.StoreByResult);
        }

        /// <summary>
        /// Mini step.
        /// </summary>
        public static void MiniStepDone(bool value)
        {
            // Passing false keeps IsCompleted false even when the step is 1 or more. Close, and
            // therefore Open, set the flag back to true.
            miniStep = value;
        }

        /// <summary>
        /// Mini step.
        /// </summary>
        /// <returns><c>true</c>, if the mini step is done, <c>false</c> otherwise.</returns>
        public static bool MiniStepDone()
        {
            return miniStep;
        }

        /// <summary>
        /// The outcome handed to NextState callbacks and read by StoreByResult.
        /// </summary>
        public enum TUTORIAL_RESULT
        {
            /** 정상 처리 */
            Ok,
            /** 튜토리얼 종료됨 */
            AlreadyCompleted,
            /** 기타 예외 */
            Except
        }

        /// <summary>
        /// 서버로부터 받아온 유저의 튜토리얼 스텝에 따라서, PlayerPref를 저장한다.
        /// </summary>
        /// <param name='result'>
        /// 튜토리얼 처리 결과
        /// </param>
        public static void StoreByResult(TutorialControl.TUTORIAL_RESULT result)
        {
            // AlreadyCompleted only raises the completion key to 1; the stored step number is left
            // unchanged.
            if(TUTORIAL_RESULT.AlreadyCompleted == result)
            {
                PlayerPrefs.SetInt(complete_flag, 1);
            }
            else if (TUTORIAL_RESULT.Ok == result)
            {
                // Step is read after OnSuccessNextState has updated it, so the stored value is the
                // step the server just accepted.
                PlayerPrefs.SetInt(step_flag, (short)Step);
            }
            else if (TUTORIAL_RESULT.Except == result)
            {
                
            }
            // Save runs for every result, including Except, where nothing was set.
            PlayerPrefs.Save();
        }
        
        /// <summary>
        /// 다음 스텝으로 넘긴다.
        /// </summary>
        /// <param name='callback'>
        /// 처리 결과
        /// </param>
        public static void NextState(System.Action<TutorialControl.TUTORIAL_RESULT> callback)
        {
            // A completed tutorial skips the server call entirely and reports AlreadyCompleted
            // straight away.
            if (true == IsCompleted)
            {
                if (null != callback)
                {
                    callback(TutorialControl.TUTORIAL_RESULT.AlreadyCompleted);
                }
                return;
            }

            // Example: from the seeded step -1, nextStep is 0.
            TutorialStep nextStep = Step + 1;

            // The server request is sent only when the next step is 0. For any other value the
            // method returns without calling the callback.
            if (0 == nextStep)
            {
                                com.quaretra.superstar.client.command.Game.tutorialStepComplete( (NetworkHandler handle) => {
                                if (true == handle.isSucceed)
                                {
                                    OnSuccessNextState(nextStep, callback);
                                }
                                else
                                {
                                    switch(handle.code)
                                    {
                                        // A -8008 failure code is handled the same way as success:
                                        // the step still advances and Ok is reported.
                                        case -8008:
                                            OnSuccessNextState(nextStep, callback);
                                            break;
                                        // Any other failure reports Except and leaves Step as it
                                        // was.
                                        default:
                                            if(null != callback)
                                            {
                                                callback(TutorialControl.TUTORIAL_RESULT.Except);
                                            }
                                            break;
                                    }
                                }
                                return;
                        } 
                        , (short)nextStep);
            }
        }

        /// <summary>
        /// 튜토리얼 스텝 값 변경 처리 성공시
        /// </summary>
        private static void OnSuccessNextState(TutorialStep nextStep
            , System.Action<TutorialControl.TUTORIAL_RESULT> callback)
        {    
            // This writes through to UserControl, which ignores the write when no player is open.
            Step = nextStep;

            if (null != callback)
            {
                callback(TutorialControl.TUTORIAL_RESULT.Ok);
            }
        }

        /// <summary>
        /// A shared gate read by IsCompleted; it starts true.
        /// </summary>
        private static bool miniStep = true;

        /// <summary>
        /// 현재 튜토리얼 스탭.
        /// </summary>
        public static TutorialStep Step
        {
            get
            {
                // Returns TutorialStep.None when UserControl has no player open.
                return UserControl.TutorialStepValue;
            }
            set
            {
                UserControl.TutorialStepValue = value;
            }
        }
        
        /// <summary>
        /// 튜토리얼 완료 여부 프로퍼티
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is completed; otherwise, <c>false</c>.
        /// </value>
        public static bool IsCompleted
        {
            get
            {
                bool miniStepDone = true;
                // Complete means the step is 1 or higher and the mini step is done. Step 0 gives
                // false, and step 1 after MiniStepDone(false) also gives false.
                return (1 <= (int)Step) && (miniStep == miniStepDone);
            }
        }

        /// <summary>
        /// Returns true when tutorial play is started and false when the step is already 0 or more.
        /// Throws when there is no current scene.
        /// </summary>
        public static bool PlayTutorialAutoSync()
        {
            control.based.Scene scene = SceneControl.SceneInstance;
            if (null == scene)
            {
                throw new System.Exception("PlayTutorialAutoSync:BAD_LOGIC");
            }
            // Only a negative step, such as the seeded -1, starts tutorial play.
            if (0 > (int)Step)
            {
                GameControl.SelectedDifficult = Difficult.EASY;
                // The in-game settings and the scene change run inside the fade-out callback,
                // after the screen has faded to black.
                Fade.Out(Color.black, 1, () =>
                    {
                        // Sets up the in-game view for tutorial play. The HUD, card data, card
                        // bonus, card change, top score, mission and rave displays are turned off.
                        // Judgement, miss, cool bomb, note guide and card action are turned on,
                        // and the invincible, sync, tutorial and custom flags are set.
                        IngameView.EnableHud = false;
                        IngameView.EnableMiss = true;
                        IngameView.EnableJudgement = true;
                        IngameView.EnableCoolbomb = true;
                        IngameView.EnableCoolbombLong = true;
                        IngameView.EnableNoteGuide = true;
                        IngameView.EnableCardData = false;
                        IngameView.EnableCardBonus = false;
                        IngameView.EnableCardAction = true;
                        IngameView.EnableCardChange = false;
                        IngameView.EnableTopScore = false;
                        IngameView.EnableMission = false;
                        IngameView.EnableRaveAndGauge = false;
                        IngameView.EnableRaveFx = false;
                        IngameView.EnableRaveParticle = false;
                        IngameView.EnableThemeBonus = false;
                        IngameView.EnableAnalytics = true;
                        IngameView.EnableNetwork = true;
                        IngameView.IsSyncMode = true;
                        IngameView.IsInvincible = true;
                        IngameView.IsTutorialPlay = true;
                        IngameView.IsCustomMode = true;
                        IngameView.IsLogin = LoginControl.IsLogined;
                        GameControl.PlayMode = GameControl.PLAYMODE_TYPE.AutoSync;
                        BgmPlayer.StopAll();
                        scene.SetStateOpenScene(SceneControl.SCENE_TYPE.IngameLoading);
                    }
                );
                // Returns as soon as the fade is scheduled, before its callback has run.
                return true;
            }
            return false;
        }
    }
}
