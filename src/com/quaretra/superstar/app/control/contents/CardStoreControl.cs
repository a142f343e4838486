/*
 * Keeps the card store's entries in a static map keyed by storage key, plus a display list of the
 * entries whose display term covers the current time, in Index order. Open calls Close, wraps each
 * CardStoreData record, registers its image download path, then calls UpdateDisplayList.
 * UpdateDisplayList can be called again later to re-filter against TimeControl.CurrentTime. Find
 * and UpdateDisplayList do nothing until Open has run.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using com.quaretra.superstar.app.util;
using com.quaretra.superstar.client.http;
using com.quaretra.superstar.client.model.asset;
using com.quaretra.superstar.client.model.account;
using com.quaretra.superstar.client.model.type;
using com.quaretra.superstar.client.storage;

namespace com.quaretra.superstar.app.control.contents
{
public class CardStoreControl
{
	
	private const string			CLASSNAME	= "CardStoreControl";

	// マスタによるプロパティ
	public class Data
	{

#region Master

		private CardStoreData		Asset;

		// マスタコンストラクタ
		public Data( CardStoreData asset )
		{
			Asset		= asset;

			// Every new Data starts with this flag set, and Open builds fresh Data objects, so
			// reopening the control resets it.
			IsFirstPurchase = true;
		}

		public short			Code				{ get { return Asset.code; } }
	
		public Term				DisplayTerm			{ get { return Asset.ToTerm( 5, -5 ); } }

		public int 				Index 				{ get { return Asset.index; } }
		public int				Quantity			{ get { return Asset.quantity; } }
		public int				BonusQuantity		{ get { return Asset.bonusQuantity; } }
		public ItemCategory	PaymentType			{ get { return Asset.paymentCategory; } }		// 購入する通貨タイプ
		public int				Price				{ get { return Asset.price; } } 		// 価格

#endregion Master
		// 動的に変更するプロパティ
		public bool				IsFirstPurchase	{ get; set; }		// 初回購入フラグ

		// 商品画像URI
		private string ProductImageURL
		{
			get
			{
				return Asset.productImage;
			}
		}
		
		private string ProductImageFile
		{
			get
			{
				return AssetControl.MakeCardStoreImageFilePath(Code);
			}
		}

		private WWWFile.DownloadPath ProductImageDownloadPath_;
		
		public WWWFile.DownloadPath ProductImageDownloadPath
		{
			get
			{
				if(ProductImageDownloadPath_ == null)
				{
					ProductImageDownloadPath_ = new WWWFile.DownloadPath(
						ProductImageURL,
						ProductImageFile,
						UriQuery.ExtractQueryText(ProductImageURL)
					);
				}
				
				return ProductImageDownloadPath_;
			}
		}
		
		// 表示判定
		public bool IsDisplayed(DateTime now)
		{
			return DisplayTerm.Contains( now );
		}
	}
	
	/// <summary>
	/// The key is the storage key from kvp.Key, not data.Code.
	/// </summary>
	public static Dictionary<short, Data>	Map					{ get; private set; }
	
	public static FastArray<Data>			DisplayList			{ get; private set; }

	public static bool						IsOpened			{ get; private set; }

	public static void	Open()
	{
		Close();
		
		IsOpened = true;
		
		Device deviceType = VersionControl.TargetDevice;
		
		int	count = Storage<short, CardStoreData>.Count;
		
		Map	= new Dictionary<short, Data>( count );
		
		foreach(KeyValuePair<short, CardStoreData> kvp in Storage<short, CardStoreData>.KeyValues)
		{
			Data data = new Data( kvp.Value );
			
			Map.Add(kvp.Key, data );
			
			AssetControl.AddDownloadPath( data.ProductImageDownloadPath  );
		}
		
		UpdateDisplayList();
	}
	
	public static Data Find(short code)
	{
		Data result;

		if( !IsOpened )
		{
			return null;
		}

		if( !Map.TryGetValue( code, out result ) )
		{
			return null;
		}

		return result;
	}
	
	/// <summary>
	/// Each entry's Index is used as its slot in an array sized Map.Count. An Index outside 0 to
	/// count-1 throws, and the exception is caught and logged, so that entry is dropped. For
	/// example, with three entries at indexes 0, 1 and 5, index 5 is logged and dropped and
	/// array[2] stays null.
	/// </summary>
	public static void UpdateDisplayList()
	{
		if( !IsOpened )
		{
			return;
		}

		DateTime now = TimeControl.CurrentTime;
		
		int count = Map.Count;
		
		Data[]		array = new Data[count];
		
		// Index順の一時配列に格納
		foreach(Data data in Map.Values)
		{
			try
			{
				// A duplicate Index overwrites the earlier entry, so only the last one visited is
				// kept.
				array[data.Index] = data;
				
			} 
			catch(Exception ex)
			{
				UnityEngine.Debug.LogWarning(ex);
			}
		}
		
		// The capacity covers every entry, but the list holds only those that pass IsDisplayed.
		DisplayList = new FastArray<Data>(array.Length);
		
		// 表示判定してプールに詰める
		for(int i = 0; i < array.Length; ++i)
		{
			try
			{
				// An empty array slot makes data.IsDisplayed throw. That is caught and logged
				// together with its position, and the slot is skipped.
				Data data = array[i];
				if(data.IsDisplayed(now))
				{
					DisplayList.Add(data);
				}
			}
			catch(Exception ex)
			{
				UnityEngine.Debug.LogWarning(ex);
				UnityEngine.Debug.LogWarning("IDX:" + i);
			}
		}
	}
		
	public static void Close()
	{
		if ( IsOpened == false )
		{
			return;
		}
		
		IsOpened = false;
		
		Map	 = null;
		
		// Find and UpdateDisplayList check IsOpened, so they stop using these null fields after
		// Close.
		DisplayList = null;
	}
}

}
