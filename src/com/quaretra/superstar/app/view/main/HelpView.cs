/*
 * Turns help-screen button callbacks into view events: each handler passes its own EVENT value, or
 * MainView.EVENT.BACK, to DoEvent together with the GameObject that sent it.
 */
using UnityEngine;

namespace com.quaretra.superstar.app.view.main
{
    public class HelpView : MainView
    {
        public enum EVENT
        {
            League,
            SelectMusic,
            Cards,
            Etc
        }

        public UIDraggableCircularPanel DragPanel;

        public UICache[] TabMenuStateSelections;
        public UILabel[] TabMenuStateTexts;

        /// <summary>
        /// Back uses the shared MainView event, not this view's EVENT enum.
        /// </summary>
        private void OnBack(GameObject go)
        {
            DoEvent((int)MainView.EVENT.BACK, go);
        }
        private void OnHelpLeague(GameObject go)
        {
            DoEvent((int)EVENT.League, go);
        }

        private void OnHelpSelectMusic(GameObject go)
        {
            DoEvent((int)EVENT.SelectMusic, go);
        }

        private void OnHelpCards(GameObject go)
        {
            DoEvent((int)EVENT.Cards, go);
        }

        private void OnHelpEtc(GameObject go)
        {
            DoEvent((int)EVENT.Etc, go);
        }
    }
}
