/*
 * Builds a static table of inventory-expansion store entries from CardInvenExpandStoreData
 * storage, keyed by each entry's current expand count rather than by its code. Open first calls
 * Close, then wraps every stored record in a Data object and registers its large and small product
 * image download paths with AssetControl. When any entry exists, it sets DisplayCount to 1 and
 * looks up First with Find(0). Find answers only while opened, and Close drops Map and First.
 */
using System;
using System.Collections.Generic;

using com.quaretra.superstar.app.util;
using com.quaretra.superstar.client.http;
using com.quaretra.superstar.client.model.asset;
using com.quaretra.superstar.client.model.account;
using com.quaretra.superstar.client.model.type;
using com.quaretra.superstar.client.storage;

namespace com.quaretra.superstar.app.control.contents
{
public class CardInvenExpandStoreControl
{
	
	private const string			CLASSNAME	= "CardInvenExpandStoreControl";

	// マスタによるプロパティ
	public class Data
	{

#region Master

		private CardInvenExpandStoreData		Asset;

		// マスタコンストラクタ
		public Data( CardInvenExpandStoreData asset )
		{
			Asset		= asset;
		}

		public short			Code				{ get { return Asset.code; } }
	
		/// <summary>
		/// A new Term is built from the asset on every read, and IsDisplayed relies on it.
		/// </summary>
		public Term				DisplayTerm			{ get { return Asset.ToTerm( 5, -5 ); } }

		public int 				Index 				{ get { return Asset.index; } }
		public int				Quantity			{ get { return Asset.quantity; } }
		public int				BonusQuantity		{ get { return Asset.bonusQuantity; } }
		public ItemCategory	PaymentType			{ get { return Asset.paymentCategory; } }		// 購入する通貨タイプ
		public int				Price				{ get { return Asset.price; } } 		// 価格

#endregion Master

		// プロパティ
		public int				CurrentExpandCount		{ get { return Asset.currentExpandCount; } }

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
				return AssetControl.MakeCardInvenExpandStoreImageFilePath(Code);
			}
		}

		private string ProductSmallImageURL
		{
			get
			{
				return Asset.productSmallImage;
			}
		}
		
		private string ProductSmallImageFile
		{
			get
			{
				return AssetControl.MakeCardInvenExpandStoreSmallImageFilePath(Code);
			}
		}

		private WWWFile.DownloadPath ProductImageDownloadPath_;
		
		/// <summary>
		/// The path is created on first read and cached, so every later read returns the same
		/// object. The URL's query text is passed separately through UriQuery.ExtractQueryText.
		/// </summary>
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
		
		private WWWFile.DownloadPath ProductSmallImageDownloadPath_;
		public WWWFile.DownloadPath ProductSmallImageDownloadPath
		{
			get
			{
				if(ProductSmallImageDownloadPath_ == null)
				{
					ProductSmallImageDownloadPath_ = new WWWFile.DownloadPath(
						ProductSmallImageURL,
						ProductSmallImageFile,
						UriQuery.ExtractQueryText(ProductSmallImageURL)
					);
				}
				
				return ProductSmallImageDownloadPath_;
			}
		}

		// 表示判定
		public bool IsDisplayed(DateTime now)
		{
			return DisplayTerm.Contains( now );
		}
	}
	
	/// <summary>
	/// This map is keyed by CurrentExpandCount, not by Code. It is null before the first Open and
	/// after Close.
	/// </summary>
	public static Dictionary<int, Data>	Map			{ get; private set; }
	
	public static int					DisplayCount		{ get; private set; }

	public static bool					IsOpened	{ get; private set; }

	public static void	Open()
	{
		// Close returns at once when nothing is open, so calling it here is harmless on the first
		// Open and rebuilds everything on a reopen.
		Close();
		
		IsOpened = true;
		
		Device deviceType = VersionControl.TargetDevice;
		
		int	count = Storage<short, CardInvenExpandStoreData>.Count;
		
		Map	= new Dictionary<int, Data>( count );
		
		foreach(KeyValuePair<short, CardInvenExpandStoreData> kvp in Storage<short, CardInvenExpandStoreData>.KeyValues)
		{
			Data data = new Data( kvp.Value );
			
			// Dictionary.Add throws if two records share a current expand count, which leaves
			// IsOpened true and Map partly filled.
			Map.Add(data.CurrentExpandCount, data );
			
			// Both image paths are registered for every record, whether or not its DisplayTerm
			// covers the current time.
			AssetControl.AddDownloadPath( data.ProductImageDownloadPath  );
			AssetControl.AddDownloadPath( data.ProductSmallImageDownloadPath );
		}

		if ( Map.Count == 0 )
		{
			DisplayCount = 0;
		}
		else
		{
			DisplayCount = 1;
			// First is null when no entry has expand count 0, even though Map is not empty.
			First = Find(0);
		}
	}
	
	public static Data First	{ get; private set; }

	/// <summary>
	/// This returns null when the control is not opened or when no entry has this count.
	/// </summary>
	public static Data Find(int currentExpandCount)
	{
		Data result;

		if( !IsOpened )
		{
			return null;
		}

		if( !Map.TryGetValue( currentExpandCount, out result ) )
		{
			return null;
		}

		return result;
	}
		
	public static void Close()
	{
		if ( IsOpened == false )
		{
			return;
		}
		
		// DisplayCount is left as it was; only Map and First are cleared.
		IsOpened = false;
		
		Map	 = null;
		
		First = null;
	}
}

}
