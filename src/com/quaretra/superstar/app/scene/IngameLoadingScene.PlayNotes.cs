using System;

using com.quaretra.superstar.app.view.main;

namespace com.quaretra.superstar.app.scene
{
    /// <summary>
    /// The note-building half of IngameLoadingScene: sequencer events into IngameView notes.
    /// </summary>
    public partial class IngameLoadingScene
    {
        /// <summary>
        /// Event i becomes note i. Its time is the event's, plus note sync and calibration. Only an
        /// event on a used channel is a play note: it gets its lane (its place among the used
        /// channels) and play index, and a tap also goes to the single notes.
        /// </summary>
        private unsafe void OnLoading_10_PlayNotes_UnsafeCode_Step2(bool[] usedChannels, int i, float noteSync, float cali)
        {
            SEQ.SeqEvent* ev = Datas.LoadedContext.GetEvent(i);
            IngameView.Note note = new IngameView.Note();
            note.Index = i;
            note.Channel = ev->channel;
            note.Time = (float)(ev->timeMs / 1000.0) + noteSync + cali;
            note.IsLongStart = (ev->kind == SEQ.SeqEvent.KindLongStart);
            note.IsLongEnd = (ev->kind == SEQ.SeqEvent.KindLongEnd);
            note.Pair = ev->pair;
            note.IsPlayNote = (0 <= ev->channel && ev->channel < usedChannels.Length && usedChannels[ev->channel]);

            int lanes = 0;
            for (int c = 0; c < usedChannels.Length; ++c) {
                if (usedChannels[c] == true) {
                    if (c == ev->channel) {
                        note.Lane = lanes;
                    }
                    ++lanes;
                }
            }
            Datas.LoadedLaneCount = lanes;

            if (note.IsPlayNote == true) {
                note.PlayIndex = Datas.LoadedPlayNoteCount++;
                if (note.IsLongStart == false && note.IsLongEnd == false) {
                    Datas.LoadedSingleNotes.Add(note);
                }
            }
            Datas.LoadedNotes[i] = note;
        }
    }
}
