using System;
using System.Collections.Generic;

using UnityEngine;

using com.quaretra.superstar.app.util;
using com.quaretra.superstar.app.view.ingame;
using com.quaretra.superstar.app.view.main;

namespace com.quaretra.superstar.app.scene
{
    /// <summary>
    /// Everything IngameLoadingScene loads for play, handed to IngameView. Clear closes the sounds
    /// and the sequencer context and drops the rest.
    /// </summary>
    public class IngameLoadingDatas
    {
        public IngameLoadingAsyncResources LoadedIngameResources { get; set; }
        public UIAtlas LoadedIngameAtlas1 { get; set; }
        public UIAtlas LoadedIngameAtlas2 { get; set; }
        public UIAtlas LoadedIngameAtlas3 { get; set; }
        public UIAtlas LoadedIngameAtlas4 { get; set; }
        public UIAtlas LoadedIngameAtlas5 { get; set; }
        public UIAtlas LoadedIngameAtlas6 { get; set; }
        public UIAtlas LoadedIngameAtlas7 { get; set; }
        public Texture2D LoadedBG { get; set; }

        /// <summary>One entry per member slot; null for an empty slot.</summary>
        public List<IngameView.IngameCard> LoadedCardList { get; set; }
        public List<int> LoadedCardRandomList { get; set; }
        public List<UIAtlas.Sprite> LoadedCardAtlasSprites { get; set; }
        public int LoadedRaveBonus { get; set; }
        public int LoadedMissionValue { get; set; }
        public IngameLoadingGemData LoadedGemData { get; set; }

        public FastArray<MiniAudioCS> LoadedIngameSfxs { get; set; }
        public MiniAudioCS LoadedAudio { get; set; }

        public SEQ.SeqContext LoadedContext { get; set; }
        public SEQ.SeqSequencer LoadedSequencer { get; set; }
        public SEQ.SeqInfo LoadedSequenceInfo { get; set; }
        public SEQ.SeqTempo LoadedTempo { get; set; }

        public FastArray<IngameView.Note> LoadedNotes { get; set; }
        public CachedList<IngameView.Note> LoadedBottomNotes { get; set; }
        public FastArray<IngameView.Note> LoadedSingleNotes { get; set; }
        public CachedList<IngameView.LongNoteInfo> LoadedLongNotes { get; set; }
        public int LoadedPlayNoteCount { get; set; }
        /// <summary>How many channels the chart uses: the lanes of the play screen.</summary>
        public int LoadedLaneCount { get; set; }

        public IngameView.ScoreData LoadedScore { get; set; }
        public IngameView.FeverTableData LoadedFeverTable { get; set; }

        public IngameLoadingAsyncAutoSyncObj LoadedIngameAutoSyncObj { get; set; }
        public IngameAutoSync LoadedIngameAutoSync { get; set; }

        public IngameLoadingDatas()
        {
            // These lists are created once. Clear empties them rather than replacing them, so
            // references held elsewhere stay valid but become empty.
            LoadedCardList = new List<IngameView.IngameCard>();
            LoadedCardRandomList = new List<int>();
            LoadedCardAtlasSprites = new List<UIAtlas.Sprite>();
        }

        public void Clear()
        {
            LoadedIngameResources = null;
            LoadedIngameAtlas1 = LoadedIngameAtlas2 = LoadedIngameAtlas3 = LoadedIngameAtlas4 = null;
            LoadedIngameAtlas5 = LoadedIngameAtlas6 = LoadedIngameAtlas7 = null;
            LoadedBG = null;

            LoadedCardList.Clear();
            LoadedCardRandomList.Clear();
            LoadedCardAtlasSprites.Clear();
            LoadedRaveBonus = 0;
            LoadedMissionValue = 0;
            LoadedGemData = null;

            // Each sound is closed before the array is dropped, and null entries are skipped.
            // Because every step is null-guarded, a second Clear does nothing more.
            if (LoadedIngameSfxs != null) {
                for (int i = 0; i < LoadedIngameSfxs.Count; ++i) {
                    if (LoadedIngameSfxs[i] != null) {
                        LoadedIngameSfxs[i].Close();
                    }
                }
                LoadedIngameSfxs = null;
            }
            // The audio is closed and then dropped, so it is released only once.
            if (LoadedAudio != null) {
                LoadedAudio.Close();
                LoadedAudio = null;
            }

            LoadedSequencer = null;
            if (LoadedContext != null) {
                // The sequencer context is closed, not just dropped, unlike the sequencer
                // reference above.
                LoadedContext.Close();
                LoadedContext = null;
            }
            // default(...) resets these whether SEQ.SeqInfo and SEQ.SeqTempo are structs or
            // classes.
            LoadedSequenceInfo = default(SEQ.SeqInfo);
            LoadedTempo = default(SEQ.SeqTempo);

            LoadedNotes = null;
            LoadedBottomNotes = null;
            LoadedSingleNotes = null;
            LoadedLongNotes = null;
            LoadedPlayNoteCount = 0;
            // A zero lane count is the state before loading.
            LoadedLaneCount = 0;

            LoadedScore = null;
            LoadedFeverTable = null;

            LoadedIngameAutoSyncObj = null;
            LoadedIngameAutoSync = null;
        }
    }
}
