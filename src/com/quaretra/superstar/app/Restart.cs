/*
 * Runs an app restart through a dedicated "Restart" scene and counts completed restarts in
 * Generation. Open sets the static IsRestarting flag and loads that scene. The Restart object in
 * the scene survives scene loads and captures the Startup object. Over the following frames it
 * loads scene 0, destroys the captured object and then destroys itself, unloading unused assets
 * and forcing a garbage collection after each step. Complete clears the flag.
 */
using UnityEngine;
using com.quaretra.superstar.app.control;

namespace com.quaretra.superstar.app
{
    public class Restart : MonoBehaviour
    {
        #region Instance Open / Properties / Methods / Fields

        public static bool IsRestarting { get; private set; }
        public static int Generation { get; private set; }

        /// <summary>
        /// Calls made while a restart is running are ignored until Complete clears the flag.
        /// </summary>
        public static void Open()
        {
            if (IsRestarting)
                return;
            IsRestarting = true;
            UnityExtension.LoadScene("Restart", false);
        }        

        private static void Complete()
        {
            IsRestarting = false;
            ++Generation;
        }
                                
        #endregion

        #region Private Fields

        int FrameCount;
        GameObject MainObj;

        #endregion

        #region Callbacks

        void Awake()
        {
            GameObject.DontDestroyOnLoad(gameObject);

            // The Startup object is captured here so that it can be destroyed only after scene 0
            // has been loaded at frame 20.
            if (Startup.Instance)
                MainObj = Startup.Instance.gameObject;
        }
        void Start()
        {
            SystemControl.Close();
        }

        void Update()
        {
            ++FrameCount;

            // The steps are ten frames apart: scene 0 loads at frame 10, the old Startup object
            // goes at frame 20, and this object goes at frame 30.
            if (FrameCount == 10)
            {
                UnityExtension.LoadScene(0, false);

                Resources.UnloadUnusedAssets();
                System.GC.Collect();
            }
            else if (FrameCount == 20)
            {
                if (MainObj)
                    GameObject.Destroy(MainObj);

                Resources.UnloadUnusedAssets();
                System.GC.Collect();
            }
            else if (FrameCount == 30)
            {
                GameObject.Destroy(gameObject);

                Resources.UnloadUnusedAssets();
                System.GC.Collect();

                Complete();
            }
        }
        #endregion


    }
}
