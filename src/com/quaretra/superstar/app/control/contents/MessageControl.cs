/*
 * Keeps a client-side copy of the post box messages. After a successful server fetch, Open
 * rebuilds Map from the Message storage and flags whether any newly arrived message is the
 * inventory-full notice. It then rebuilds DisplayList and compares the current ids with the ids
 * saved in UserControl.Prefs to set IsNewMark. Map and DisplayList are static and exist only
 * between Open and Close. GetMessageList first pulls notices, then fetches the list again only
 * when the refresh time has passed, the caller forces it, or PromotionControl.IsUsed is set.
 * Taking attachments and deleting call PostBox, edit Map on success and report a result enum to
 * the optional callback.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using System.Xml;

using com.quaretra.superstar.client.Api;
using com.quaretra.superstar.client.model;
using com.quaretra.superstar.client.model.account;
using com.quaretra.superstar.client.model.exceptions;
using com.quaretra.superstar.client.model.type;
using com.quaretra.superstar.client.network;
using com.quaretra.superstar.client.resources;
using com.quaretra.superstar.client.sns;
using com.quaretra.superstar.client.storage;

using com.quaretra.superstar.client;
using com.quaretra.superstar.client.command;

namespace com.quaretra.superstar.app.control.contents
{
	public class MessageControl
	{
        private const string CLASSNAME = "MessageControl";
        /// <summary>
        /// Time.time value, in seconds, that GetMessageList_Step_2 must pass before it fetches
        /// again without being forced; it starts at 0 until the first successful fetch sets it.
        /// </summary>
        private static float MessageRefreshTime;

        /// <summary>
        /// Seconds added to Time.time after each successful fetch; with the default 0, a call in
        /// any later frame fetches again.
        /// </summary>
        public static int RefreshInterval
        {
            get;
            set;
        }

        /// <summary>
        /// Count of message ids saved in prefs; the ids live under keys "msg_0" up to
        /// "msg_{count-1}".
        /// </summary>
        private static int MessageCount
        {
            get
            {
			    return UserControl.Prefs.GetInt( "msg_count", 0 );
            }
            set
            {
			    UserControl.Prefs.SetInt( "msg_count", value, false );
            }
        }
		
        /// <summary>
        /// Passes null as the fallback for a slot that has no saved value.
        /// </summary>
        private static string GetMessageID( int index )
        {
			return UserControl.Prefs.GetString( string.Format( "msg_{0}", index ), null );
        }
		
        /// <summary>
        /// The id is stored as decimal text, and MessageListCompare reads it back with long.Parse.
        /// </summary>
        private static void SetMessageID( int index, long key )
        {
			UserControl.Prefs.SetString( string.Format( "msg_{0}", index ), key.ToString(), false );
        }
		
        private static void DeleteMessageID( int index )
        {
			UserControl.Prefs.DeleteKey( string.Format( "msg_{0}", index ) );
        }

        public static bool IsOpened
        {
            get;
            private set;
        }
        /// <summary>
        /// Rebuilds all message state from storage and diffs it against the previous Map. For
        /// example, if the previous ids were {5, 7} and the new ids are {5, 7, 9}, and message 9
        /// has the subject "Locale@1", IsNewInventoryFullMessage becomes true. On the first Open
        /// there is no previous Map, so no message counts as new.
        /// </summary>
        public static void Open()
        {
            // Taken before Close, because Close sets Map to null.
            var prevMap = Map;

            Close();

            IsOpened = true;
            IsNewInventoryFullMessage = false;
            // Dictionary.Add throws if two stored messages share an ObjectID.
            Map = new Dictionary<long, Data>( 16 );
            foreach( var entry in Storage<long, Message>.Values )
            {
                var msg = new Data( entry );
                Map.Add( msg.ObjectID, msg );
            }

            // Stays null when there was no earlier Map, which skips the new-message scan.
            List<Data> newMsgList = null;
            if( prevMap != null )
            {
                newMsgList = new List<Data>();
                foreach( var entry in Map )
                {
                    if( !prevMap.ContainsKey( entry.Key ) )
                        newMsgList.Add( entry.Value );
                }
            }

            if( newMsgList != null )
            {
                foreach( Data msg in newMsgList )
                {
                    if( msg.IsInvenFullMsg )
                    {
                        IsNewInventoryFullMessage = true;
                        break;
                    }
                }
            }

            // Both calls read the rebuilt Map, so they must come after it is filled.
            UpdateDisplayList();
            MessageListCompare();
        }

        /// <summary>
        /// Returns null while closed or when the id is not in Map.
        /// </summary>
        public static Data Find( long id )
        {
            if( IsOpened )
            {
                Data data = null;
                if( Map.TryGetValue( id, out data ) )
                    return data;
            }
            return null;
        }

        /// <summary>
        /// Only clears the in-memory state; the ids saved in prefs are kept, and a second call does
        /// nothing.
        /// </summary>
        public static void Close()
        {
            if( IsOpened )
            {
                IsOpened = false;
                Map = null;
                DisplayList = null;
            }
        }

        public static Dictionary<long, Data> Map
        {
            get;
            private set;
        }
        public static FastArray<Data> DisplayList
        {
            get;
            private set;
        }
        public static bool IsNewMark
        {
            get;
            set;
        }
        public static bool IsNewInventoryFullMessage
        {
            get;
            set;
        }
        /// <summary>
        /// Keeps only messages whose ExpiredTime is later than TimeControl.CurrentTime and sorts
        /// them by ObjectID, highest first; for example, ids 3, 9, 5 become 9, 5, 3. While closed
        /// it does nothing, so DisplayList stays null.
        /// </summary>
        public static void UpdateDisplayList()
        {
            if( IsOpened )
            {
                var now = TimeControl.CurrentTime;
                var cnt = Map.Count;
                // Map.Count is only a capacity bound, because expired entries are skipped.
                DisplayList = new FastArray<Data>( cnt );
                foreach( var entry in Map.Values )
                {
                    var expired = entry.IsExpired( now );
                    if( !expired )
                        DisplayList.Add( entry );
                }
                // Returning +1 when l has the smaller id puts larger ids first.
                DisplayList.Sort( (l, r) =>
                {
                    if( l.ObjectID < r.ObjectID )
                        return +1;
                    if( l.ObjectID > r.ObjectID )
                        return -1;
                    return 0;
                } );
            }
        }

        private static void ResetMessageRefreshTime()
        {
            MessageRefreshTime = Time.time + RefreshInterval;
        }

        /// <summary>
        /// Returns true if any displayed message is still unexpired and carries both a ProvideItem
        /// and a Quantity. Expiry is checked again against the current time, because DisplayList
        /// was filtered when it was last rebuilt. It needs Open to have run, since it reads
        /// DisplayList directly.
        /// </summary>
        public static bool HasReceipt()
        {
            var now = TimeControl.CurrentTime;
            for( int i = 0; i < DisplayList.Count; ++i )
            {
                Data data = DisplayList[i];
                var e = data.IsExpired( now );
                if( !e )
                {
                    if( data.IsReceipt )
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Sets IsNewMark when Map holds an id that is not in the saved list. For example, saved
        /// ids {5, 7} and Map {5, 7, 9} give true. When nothing is saved yet, it saves the current
        /// ids and marks new only if Map is not empty. While a saved list exists, this method
        /// leaves it unchanged.
        /// </summary>
        public static void MessageListCompare()
        {
            IsNewMark = false;
            var pCnt = MessageCount;
            if( 0 < pCnt )
            {
                List<long> list = new List<long>();
                for( int i = 0; i < pCnt; ++i )
                    list.Add( long.Parse( GetMessageID( i ) ) );

                foreach( var key in Map.Keys )
                {
                    var cnt = list.Contains( key );
                    if( !cnt )
                    {
                        IsNewMark = true;
                        break;
                    }
                }
            }
            else
            {
                MessageListSaveForClient();
                if( 0 < Map.Count )
                    IsNewMark = true;
            }
        }

        /// <summary>
        /// Writes the Map keys into slots 0..n-1 in dictionary enumeration order, deletes the
        /// leftover slots from a longer earlier list, and then stores the count. For example, 5
        /// earlier slots and 3 current ids delete slots 3 and 4 and store 3. Map must be non-null.
        /// </summary>
        public static void MessageListSaveForClient()
        {
            int i = 0;
            foreach( var key in Map.Keys )
                SetMessageID( i++, key );
            var p = MessageCount;
            if( i < p )
            {
                for( int j = i; j < p; ++j )
                    DeleteMessageID( j );
            }
            MessageCount = i;
        }

        /// <summary>
        /// Parses the message text as XML and reads each direct child of the root. An "img" element
        /// gives a download path into the message image file for objectID (from src) and a link Uri
        /// (from href). A "text" element gives the body. Other elements are ignored, and outputs
        /// that are never found stay null.
        /// </summary>
        public static void ReadXML( long objectID, string text, out WWWFile.DownloadPath imageDownloadPath, out Uri imageLink, out string bodyText )
        {
            imageDownloadPath = null;
            imageLink = null;
            bodyText = null;

            try
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml( text );
                XmlElement root = doc.DocumentElement;
                XmlNodeList nodeList = root.ChildNodes;
                foreach( XmlNode node in nodeList )
                {
                    switch( node.Name )
                    {
                        case "img":
                            // When an attribute or element repeats, the last one read wins.
                            for( int i = 0; i < node.Attributes.Count; ++i )
                            {
                                XmlAttribute attrib = node.Attributes[i];
                                string val = attrib.InnerText;
                                switch( attrib.Name )
                                {
                                    case "src":
                                        imageDownloadPath = new WWWFile.DownloadPath( val, AssetControl.MakeMessageImageFilePath( objectID ), UriQuery.ExtractQueryText( val ), false );
                                        break;
                                    case "href":
                                        imageLink = new Uri( val );
                                        break;
                                }
                            }
                            break;
                        case "text":
                            bodyText = node.InnerText;
                            break;
                    }
                }
            }
            catch( Exception )
            {
                bodyText = text;
            }
        }

        /// <summary>
        /// On success it removes the message from Map, rebuilds DisplayList, and hands
        /// ProvideControl.CreateList's conversion of the returned items to the callback. On failure
        /// it reports Except with a null list. Map must be open when the reply arrives.
        /// </summary>
        public static void TakeAttachment( bool isInvenFullMsg, long objectID, Action<TAKE_ATTACHMENT_RESULT,List<ProvideControl.Data>> callback )
        {
            PostBox.takeAttachment
            (
                (handle, list) =>
                {
                    if( handle.isSucceed )
                    {
                        Map.Remove( objectID );
                        UpdateDisplayList();
                        var retList = ProvideControl.CreateList( list );
                        if( callback != null )
                            callback( TAKE_ATTACHMENT_RESULT.Ok, retList );
                    }
                    else
                    {
                        int errorCode = handle.code;
						if( callback != null )
							callback( TAKE_ATTACHMENT_RESULT.Except, null );
                        return;
                    }
                },
                objectID
            );
        }

        public enum TAKE_ATTACHMENT_RESULT
        {
            Ok, Except
        }

        /// <summary>
        /// On success it clears the whole of Map and passes the converted item list to the
        /// callback; on failure it reports Except with a null list.
        /// </summary>
        public static void TakeAttachmentAll( Action<TAKE_ATTACHMENT_ALL_RESULT,List<ProvideControl.Data>> callback )
        {
            PostBox.takeAttachmentAll
            (
                (handle, list) =>
                {
                    if( handle.isSucceed )
                    {
                        Map.Clear();
                        var retList = ProvideControl.CreateList( list );
                        if( callback != null )
                            callback( TAKE_ATTACHMENT_ALL_RESULT.OK, retList );
                    }
                    else
                    {
                        int errorCode = handle.code;
				        if( callback != null )
					        callback( TAKE_ATTACHMENT_ALL_RESULT.Except, null );
                        return;
                    }
                }
            );
        }

        public enum TAKE_ATTACHMENT_ALL_RESULT
        {
            OK, Except
        }

        /// <summary>
        /// On success it removes the message from Map and rebuilds DisplayList before reporting Ok;
        /// on failure it reports Except.
        /// </summary>
        public static void Delete( long objectID, Action<DELETE_RESULT> callback )
        {
            PostBox.delete
            (
                (handle) =>
                {
                    if( handle.isSucceed )
                    {
                        Map.Remove( objectID );
                        UpdateDisplayList();
                        if( callback != null )
                            callback( DELETE_RESULT.Ok );
                    }
                    else
                    {
                        int errorCode = handle.code;
				        if( callback != null )
					        callback( DELETE_RESULT.Except );
                        return;
                    }
                },
                objectID
            );
        }

        public enum DELETE_RESULT
        {
            Ok, Except
        }

        /// <summary>
        /// Pulls notices first; only a successful pull goes on to step 2, and a failure reports
        /// Except without fetching the list.
        /// </summary>
        public static void GetMessageList( bool isForce, Action<GET_MESSAGE_LIST_RESULT> callback )
        {
            PostBox.pullNoticeMessage
            ( ( handle ) =>
                {
                    if( handle.isSucceed )
                    {
                        GetMessageList_Step_2( isForce, callback );
                    }
                    else
                    {
                        int errorCode = handle.code;
				        if( callback != null )
					        callback( GET_MESSAGE_LIST_RESULT.Except );
                        return;
                    }
                }
            );
        }

        /// <summary>
        /// Fetches the list when MessageRefreshTime has passed, when isForce is set, or when
        /// PromotionControl.IsUsed is set. On success it clears Client.IsNewMessage and
        /// PromotionControl.IsUsed, moves the refresh time forward and calls Open. Otherwise it
        /// reports Ok and leaves Map unchanged. For example, with RefreshInterval 60 and a fetch at
        /// Time.time 100, calls that are not forced skip the fetch until Time.time passes 160.
        /// </summary>
        private static void GetMessageList_Step_2( bool isForce, Action<GET_MESSAGE_LIST_RESULT> callback )
        {
			bool flag = MessageRefreshTime < Time.time;
			bool flag2 = PromotionControl.IsUsed;
			if( flag || isForce || flag2)
            {
                PostBox.getMessageList
				( ( handle ) =>
				{
					if( handle.isSucceed )
					{
						Client.IsNewMessage = false;
						PromotionControl.IsUsed = false;
						ResetMessageRefreshTime();
						Open();
						if( callback != null )
							callback( GET_MESSAGE_LIST_RESULT.Ok );
					}
					else
					{
						int errorCode = handle.code;
						if( callback != null )
							callback( GET_MESSAGE_LIST_RESULT.Except );
						return;
					}
				} );
            }
            else
            {
				if( callback != null )
					callback( GET_MESSAGE_LIST_RESULT.Ok );
            }
        }
        public enum GET_MESSAGE_LIST_RESULT
        {
            Ok, Except
        }

        /// <summary>
        /// Wraps one Message and removes the "Locale@" marker from its subject and description.
        /// IsLocale becomes true if either field contains the marker.
        /// </summary>
        public class Data
        {
            private Message Raw;
            public Data( Message raw )
            {
                Raw = raw;
                var localMark = "Locale@";
                IsLocale = false;
                var l = SubjectRaw.IndexOf( localMark );
                if( l != -1 )
                {
                    IsLocale = true;
                    // When the marker is present, the first localMark.Length characters are
                    // dropped, so "Locale@1" gives the Subject "1".
                    Subject = SubjectRaw.Substring( localMark.Length );
                }
                else
                {
                    Subject = SubjectRaw;
                }
                var m = DescriptionRaw.IndexOf( localMark );
                if( m != -1 )
                {
                    IsLocale = true;
                    Description = DescriptionRaw.Substring( localMark.Length );
                }
                else
                {
                    Description = DescriptionRaw;
                }
            }

            public long ObjectID
            {
                get
                {
                    return Raw.objectID;
                }
            }
            public ItemCategory? ProvideItem
            {
                get
                {
                    return Raw.provideItem;
                }
            }
            public int? Quantity
            {
                get
                {
                    return Raw.quantity;
                }
            }
            public string Sender
            {
                get
                {
                    return Raw.sender;
                }
            }
            public MessageType Type
            {
                get
                {
                    return Raw.type;
                }
            }
            string SubjectRaw
            {
                get
                {
                    return Raw.subject;
                }
            }
            string DescriptionRaw
            {
                get
                {
                    return Raw.description;
                }
            }

            public string Subject
            {
                get;
                private set;
            }
            public string Description
            {
                get;
                private set;
            }
            public MessageStatus Status
            {
                get
                {
                    return Raw.status;
                }
                set
                {
                    Raw.status = value;
                }
            }
            public DateTime ExpiredTime
            {
                get
                {
                    return Raw.expiredAt.MsToDateTime();
                }
            }
            public bool IsManagerSend
            {
                get
                {
                    return Sender == null;
                }
            }
            public bool IsInvenFullMsg
            {
                get
                {
                    // Compares the unstripped subject with the exact text "Locale@1".
                    return SubjectRaw == "Locale@" + ( 1 );
                }
            }
            public bool IsReceipt
            {
                get
                {
                    return ProvideItem.HasValue && Quantity.HasValue;
                }
            }
            /// <summary>
            /// True only for the four card pack categories; false when there is no item.
            /// </summary>
            public bool IsCardProvideItem
            {
                get
                {
                    var ret = false;
                    if( ProvideItem.HasValue )
                    {
                        switch( ProvideItem.Value )
                        {
                            case ItemCategory.CARD_PACK_NORMAL:
                            case ItemCategory.CARD_PACK_PREMIUM:
                            case ItemCategory.CARD_PACK_SPECIAL:
                            case ItemCategory.CARD_PACK_EVENT:
                                ret = true;
								break;
						}
					}
                    return ret;
				}
			}
			public bool IsLocale
			{
				get;
				set;
			}

			/// <summary>
			/// The boundary counts as expired: a message that expires exactly at now is hidden.
			/// </summary>
			public bool IsExpired( DateTime now )
			{
				return ExpiredTime <= now;
			}
		}
	}
}
