using System;

using com.quaretra.superstar.app.view.main;

namespace com.quaretra.superstar.app.scene
{
    /// <summary>
    /// The note-building half of IngameLoadingScene: sequencer events into IngameView notes.
    /// </summary>
    public partial class IngameLoadingScene
    {
        private unsafe void OnLoading_10_PlayNotes_UnsafeCode_Step2(bool[] usedChannels, int i, float noteSync, float cali)
        {
            throw new NotImplementedException("issue 10: build play note i from sequencer event i (*Datas.LoadedContext.GetEvent(i))");
        }
    }
}
