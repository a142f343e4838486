/*
 * Shows a one-time, paged tutorial made of textures. Open picks a data list for the open
 * message-list popup or, failing that, for the current scene, but only when that tutorial's
 * PlayerPrefs key is still empty. Open then loads every page's texture into the matching Explain
 * slot up front. NextStep, driven by OnNext through the static OnBack, clears the previous page
 * and calls Close once the list runs out or reaches an entry with an empty url. Close hides the
 * view and writes "true" to the key, which stops that tutorial from opening again, while the
 * static Instance, IsInited and IsOpen let other code reach the single view.
 */
using UnityEngine;
using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.control.contents;

public class FstTutorView : com.quaretra.superstar.app.view.View
{
    public UITexture[] Explain;

    public FastArray<FstTutorControl.Data> dataList;

    public static FstTutorView Instance { get; private set; }

    public static bool IsInited { get; private set; }

    public static bool IsOpen { get; private set; }

    public bool IsTutorial { get; private set; }

    int NextIndex = 0;
    WWWFile.Result CurrentHandle;

    /// <summary>
    /// Registers this object as the shared Instance and starts it hidden; OnBack depends on this
    /// having run.
    /// </summary>
    void Awake()
    {   
        Instance = this;
        IsInited = true;

        this.gameObject.SetActive(false);
    }

    public void Open()
    {
        if (dataList != null) dataList = new FastArray<FstTutorControl.Data>(0);
        bool msgTutorial = false;
        
        // popup
        if (0 < com.quaretra.superstar.app.popup.Popup.OpenCount)
        {
            if (com.quaretra.superstar.app.popup.Popup.Map.ContainsKey("Popup_Message_List"))
            {
                // An empty value means this tutorial has not been closed before; Close stores
                // "true" under the same key.
                if (string.Empty == PlayerPrefs.GetString("Tutorial_Message", string.Empty))
                {
                    IsTutorial = true;

                    msgTutorial = true;
                    dataList = new FastArray<FstTutorControl.Data>(FstTutorControl.MsgUrlList.Count);
                    // Language code 0 takes the first list; every other code takes the En list.
                    if (LocaleControl.LanguageCode == 0)
                    {
                        dataList = FstTutorControl.MsgUrlList;
                    }
                    else
                    {
                        dataList = FstTutorControl.MsgEnUrlList;
                    }
                }

            }

        }

        // The scene check runs only when the popup check chose no message set above.
        if (!msgTutorial)
        switch (SceneControl.SceneId)
        {
            case SceneControl.SCENE_TYPE.Lobby:
                if (string.Empty == PlayerPrefs.GetString("Tutorial_Lobby", string.Empty))
                {
                    IsTutorial = true;

                    dataList = new FastArray<FstTutorControl.Data>(FstTutorControl.LobbyUrlList.Count);
                    if (LocaleControl.LanguageCode == 0)
                    {
                        dataList = FstTutorControl.LobbyUrlList;
                    }
                    else
                    {
                        dataList = FstTutorControl.LobbyEnUrlList;
                    }
                }
                break;
            case SceneControl.SCENE_TYPE.SelectMusic:
                if (string.Empty == PlayerPrefs.GetString("Tutorial_SelectMusic", string.Empty))
                {
                    IsTutorial = true;

                    dataList = new FastArray<FstTutorControl.Data>(FstTutorControl.SmUrlList.Count);
                    if (LocaleControl.LanguageCode == 0)
                    {
                        dataList = FstTutorControl.SmUrlList;
                    }
                    else
                    {
                        dataList = FstTutorControl.SmEnUrlList;
                    }
                }
                break;
            case SceneControl.SCENE_TYPE.Inventory:
                if (string.Empty == PlayerPrefs.GetString("Tutorial_Inventory", string.Empty))
                {
                    IsTutorial = true;

                    dataList = new FastArray<FstTutorControl.Data>(FstTutorControl.InvenUrlList.Count);
                    if (LocaleControl.LanguageCode == 0)
                    {
                        dataList = FstTutorControl.InvenUrlList;
                    }
                    else
                    {
                        dataList = FstTutorControl.InvenEnUrlList;
                    }
                }
                break;
        }
       

        if (IsTutorial)
        {
            IsOpen = true;
            this.gameObject.SetActive(true);

            // Page i of the list goes to Explain[i], so Explain needs at least as many slots as
            // the list has entries.
            for (int index = 0; index < dataList.Count; ++index)
            {
                Explain[index].SetTexture((TexturePath)dataList[index].DataDownloadPath, false, true, null);
            }
            
            // Starting at page 0, NextStep clears nothing and only checks that the list has a
            // first page with a url.
            NextIndex = 0;
            NextStep();
        }

    }

    public void Close()
    {
        NextIndex = 0;

        IsOpen = false;

        CloseTexture();

        this.gameObject.SetActive(false);

        // The key written depends on which popup and scene are open at close time, checked the
        // same way as in Open; a scene outside the three cases writes nothing.
        if (0 < com.quaretra.superstar.app.popup.Popup.OpenCount)
        {
            if (com.quaretra.superstar.app.popup.Popup.Map.ContainsKey("Popup_Message_List"))
            {
                PlayerPrefs.SetString("Tutorial_Message", "true");
            }
        }
        else
        {
            switch (SceneControl.SceneId)
            {
                case SceneControl.SCENE_TYPE.Lobby:
                    PlayerPrefs.SetString("Tutorial_Lobby", "true");
                    break;
                case SceneControl.SCENE_TYPE.SelectMusic:
                    PlayerPrefs.SetString("Tutorial_SelectMusic", "true");
                    break;
                case SceneControl.SCENE_TYPE.Inventory:
                    PlayerPrefs.SetString("Tutorial_Inventory", "true");
                    break;
            }
        }
    }
    private void CloseTexture()
    {
        for (int index = 0; index < Explain.Length; ++index)
        {
            Explain[index].mainTexture = null;
        }
    }

    void NextStep()
    {
        // An empty url works as an early end as well as running past the last entry; with three
        // entries, the third OnNext makes NextIndex 3 and closes.
        if (dataList.Count <= NextIndex || dataList[NextIndex].url == string.Empty)
        {
            Close();
        }
        else
        {
            if (NextIndex != 0)
            {
                // Clears only the page just left; the textures of later pages set by Open stay in
                // place.
                Explain[NextIndex - 1].mainTexture = null;
            }
        }
    }


    void OnNext()
    {
        ++NextIndex;
        NextStep();
    }

    /// <summary>
    /// Static entry for the back action; it throws if no view has run Awake, since Instance is then
    /// null.
    /// </summary>
    public static void OnBack()
    {
        Instance.OnNext();
    }
}
