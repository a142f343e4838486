/*
 * Pairs a score with an artist entry and a card item. OrderIndex reads the artist's Index, so
 * ArtistData must be non-null before OrderIndex is read.
 */
using System;

namespace com.quaretra.superstar.app.control.contents.model
{
    public class CardScore
    {
        public CardScore( int score, ArtistControl.Data ad, InventoryControl.CardItem ci )
        {
            Score = score;
            ArtistData = ad;
            CardItem = ci;
        }
        public int Score
        {
            get;
            set;
        }
        public ArtistControl.Data ArtistData
        {
            get;
            set;
        }
        public InventoryControl.CardItem CardItem
        {
            get;
            set;
        }
        public int OrderIndex
        {
            get
            {
                return ArtistData.Index;
            }
        }
    }
}
