/*
 * Wraps a user record for display. Object id, name and profile artist code come from Data, with -1
 * or an empty string when Data is null. SetData resolves the leader card through CardControl into
 * a CardItem. ExtractPath gathers the profile, emblem and card asset paths for that user.
 */
using UnityEngine;
using System.Collections.Generic;

using com.quaretra.superstar.client;
using com.quaretra.superstar.client.Api;
using com.quaretra.superstar.client.model;
using com.quaretra.superstar.client.network;
using com.quaretra.superstar.client.sns;
using com.quaretra.superstar.client.storage;

using com.quaretra.superstar.client.model.account.based;

namespace com.quaretra.superstar.app.control.contents.model
{
    public class Person
    {
        public Person()
        {

        }
        public Person( IUser data )
        {
            SetData( data );
        }

        public IUser Data
        {
            get;
            set;
        }
        public long ObjectID
        {
            get
            {
                return Data != null ? Data.objectID : -1;
            }
        }
        public string Name
        {
            get
            {
                return Data != null ? Data.nickname : string.Empty;
            }
        }
        public short ProfileArtistCode
        {
            get
            {
                short ret = -1;
                if( Data != null && Data.profileImage != null )
                    ret = Data.profileImage.Value;
                return ret;
            }
        }
        public InventoryControl.CardItem CardItem
        {
            get;
            private set;
        }
        public short EmblemGroupCode
        {
            get
            {
                // Uses the group code of the leader card, or -1 when there is no CardItem.
                return CardItem != null ? CardItem.Card.GroupCode : (short)(-1);
			}
        }
        /// <summary>
        /// data must be non-null, because its leaderCard is read. CardItem is set only when the
        /// card is found and is never cleared here, so a Person that is reused keeps its earlier
        /// card if the new user has none.
        /// </summary>
        public void SetData( IUser data )
        {
            Data = data;
            if( Data.leaderCard != null )
            {
                var cardData = CardControl.Find( Data.leaderCard.c );
                if( cardData != null )
                    CardItem = new InventoryControl.CardItem( cardData, Data.leaderCard.g, Data.leaderCard.l );
            }
        }
        public void ExtractPath( List<WWWFile.DownloadPath> paths )
        {
            // Paths are requested even for the -1 fallback codes; what gets added is up to
            // AssetControl.AddPathSafe.
            AssetControl.AddPathSafe( paths, ViewControl.ToProfilePath( ProfileArtistCode ) );
            AssetControl.AddPathSafe( paths, ViewControl.ToEmblemPath( EmblemGroupCode ) );
            if( CardItem != null )
            {
                CardItem.ExtractPath( paths );
            }
        }
    }
}
