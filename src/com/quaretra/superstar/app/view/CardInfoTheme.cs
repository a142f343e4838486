/*
 * Shows a card's theme panel: a row of levels, each with an equip count and a rave level, plus an
 * empty-state label for when no data is given. Init sets the empty text once. Refresh then
 * rebuilds the panel from a Params snapshot: it greys out every level first and afterwards
 * highlights the single active one. Refresh needs themeValues to hold at least as many entries as
 * ThemeLevels, and themeLevel to be 0 or a 1-based index into ThemeLevels.
 */
using System;
using UnityEngine;

namespace com.quaretra.superstar.app.view
{
    public class CardInfoTheme : View
    {
        /// <summary>
        /// Widgets for one level slot; Serializable lets the inspector fill the ThemeLevels array.
        /// </summary>
        [Serializable]
        public class Level
        {
            public Level( UICache selected, UICache equipIcon, UILabel equipText, UICache raveIcon, UILabel raveText )
            {
                Selected = selected;
                EquipIcon = equipIcon;
                EquipText = equipText;
                RaveIcon = raveIcon;
                RaveText = raveText;
            }

            public UICache Selected = null;
            public UICache EquipIcon = null;
            public UILabel EquipText = null;
            public UICache RaveIcon = null;
            public UILabel RaveText = null;
        }

        public UILabel ThemeEmpty = null;
        public UICache ThemeLine = null;
        public UICache ThemeLevelBase = null;
        public Level[] ThemeLevels = null;

        public class Params
        {
            public Params(){}

            public int memberCount;
            public int[] themeValues;
            public int themeLevel;
            public bool isRCard;
        }

        public void Init( string emptyText )
        {
            ThemeEmpty.text = emptyText;
        }

        public void Refresh( Params p )
        {
            // Everything starts hidden, so each call decides visibility afresh whatever the
            // previous call showed.
            ThemeEmpty.gameObject.SetActive( false );
            ThemeLine.gameObject.SetActive( false );
            ThemeLevelBase.gameObject.SetActive( false );

            if( null != p )
            {
                ThemeLine.gameObject.SetActive( true );
                ThemeLevelBase.gameObject.SetActive( true );

                for( int i = 0; i < ThemeLevels.Length; ++i )
                {
                    Level l = ThemeLevels[i];
                    // Gray used for every level that is not the current one.
                    Color nonColor = new Color32( 160, 160, 160, 255 );

                    l.Selected.gameObject.SetActive( false );
                    l.EquipIcon.sprite.color = nonColor;
                    l.EquipText.color = nonColor;
                    l.RaveIcon.sprite.color = nonColor;
                    l.RaveText.color = nonColor;
                    // The equip threshold for level i+1 is memberCount split into thirds and
                    // rounded up, so memberCount 5 gives 2, 4 and 5 for the first three levels.
                    l.EquipText.text = ((int)Mathf.Ceil( (float)p.memberCount / 3f * (i + 1) )).ToString();
                    l.RaveText.text = string.Format( "Lv {0}", p.themeValues[i] );
                }

                // themeLevel 0 leaves every level grey; otherwise it is 1-based, so level 1
                // highlights ThemeLevels[0].
                if( 0 < p.themeLevel )
                {
                    Level l = ThemeLevels[p.themeLevel - 1];
                    Color normalColor = Color.white;
                    l.Selected.gameObject.SetActive( true );
                    // The selection frame color depends only on isRCard.
                    l.Selected.widget.color = p.isRCard ? new Color32( 255, 235, 0, 255 ) : new Color32( 55, 180, 255, 255 );
                    l.EquipIcon.sprite.color = normalColor;
                    l.EquipText.color = normalColor;
                    l.RaveIcon.sprite.color = normalColor;
                    l.RaveText.color = normalColor;
                }
            }
            else
            {
                ThemeEmpty.gameObject.SetActive( true );
            }
        }
    }
}
