// Stand-in for the store plugin SSIAPCS (the device's in-app purchase bridge; no store here).
// It answers unpaid: a purchase ends cancelled unless a test's own call (SetPaidResult) has set a
// paid result for that sku. The store knows the game's real-money products as the diamond store
// lists them: the sku and US dollar price of each row of the game server stand-in's
// DiamondStoreData.json (its data/tables, which the build copies next to this assembly).
// States, as SSP polls them (IsDone means Idle):
//   101 reading product infos, 102 read, 103 read failed;
//   201 purchasing, 202 paid (Receipt holds the receipt), 203 error, 221 store failed, 222 cancelled;
//   301 looking for an incomplete purchase, 302 found one, 303 error (with nothing pending no flow begins).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

public static class SSIAPCS
{
	public const int Idle = 0;

	class Product
	{
		public string currency, localized, symbol, symbolWithoutCode;
		public double amount;
	}

	static readonly Dictionary<string, Product> products = new Dictionary<string, Product>();
	static readonly Dictionary<string, byte[]> paidResults = new Dictionary<string, byte[]>();
	static string pendingSku;
	static byte[] pendingReceipt;
	static string flowSku;
	static bool catalogRead;

	public static bool IsOpened { get; private set; }
	public static bool IsAvailable { get { return IsOpened; } }
	public static int State { get; private set; }
	public static int SubState { get; private set; }
	public static int LastError { get; private set; }
	public static bool IsDone { get { return State == Idle; } }
	public static bool IsReadedProductInfos { get; private set; }
	public static string StoreAuthToken { get; set; }
	public static byte[] Receipt { get; private set; }
	public static string SkuFromIncompletePurchase { get; private set; }

	// A product the store knows.
	static void SetProduct(string sku, string currency, double amount, string localized, string symbol, string symbolWithoutCode)
	{
		products[sku] = new Product { currency = currency, amount = amount, localized = localized, symbol = symbol, symbolWithoutCode = symbolWithoutCode };
	}

	// Test hook (no caller in the game): a paid result for a sku.
	public static void SetPaidResult(string sku, byte[] receipt)
	{
		paidResults[sku] = receipt;
	}

	public static void Open()
	{
		IsOpened = true;
		State = Idle;
		SubState = 0;
		LastError = 0;
	}

	public static void Close()
	{
		IsOpened = false;
		State = Idle;
		IsReadedProductInfos = false;
		Receipt = null;
		flowSku = null;
	}

	static void Begin(int state)
	{
		if (!IsOpened || !IsDone)
		{
			throw new InvalidOperationException("SSIAPCS: not opened or a flow is running (state " + State + ")");
		}
		State = state;
	}

	public static void ReadProductInfos(string[] skus)
	{
		Begin(101);
		ReadCatalog();
		State = 102;
	}

	// The diamond store's rows, once.
	static void ReadCatalog()
	{
		string file = Path.Combine(AppContext.BaseDirectory, "data", "tables", "DiamondStoreData.json");
		if (catalogRead || !File.Exists(file))
		{
			return;
		}
		catalogRead = true;
		using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
		{
			foreach (JsonElement row in doc.RootElement.EnumerateArray())
			{
				string sku = row.GetProperty("sku").GetString();
				double amount = row.GetProperty("price").GetDouble();
				SetProduct(sku, "USD", amount, amount.ToString("0.00", CultureInfo.InvariantCulture), "$", "$");
			}
		}
	}

	public static void CancelReadProductInfos()
	{
		if (State == 101)
		{
			State = 103;
		}
	}

	public static void FinishReadProductInfos()
	{
		if (State == 102)
		{
			IsReadedProductInfos = true;
		}
		State = Idle;
	}

	public static void StartPurchaseFlow(string sku)
	{
		Begin(201);
		flowSku = sku;
		byte[] receipt;
		if (paidResults.TryGetValue(sku, out receipt))
		{
			Receipt = receipt;
			State = 202;
		}
		else
		{
			State = 222;
		}
	}

	// With nothing pending no flow begins: the state stays Idle.
	public static void StartIncompletePurchaseFlow()
	{
		if (pendingSku == null)
		{
			return;
		}
		Begin(301);
		flowSku = SkuFromIncompletePurchase = pendingSku;
		Receipt = pendingReceipt;
		State = 302;
	}

	// Ends the flow; a paid purchase is consumed.
	public static void FinishPurchase()
	{
		if (State == 202 || State == 302)
		{
			paidResults.Remove(flowSku);
			if (flowSku == pendingSku)
			{
				pendingSku = null;
				pendingReceipt = null;
			}
		}
		Receipt = null;
		flowSku = null;
		State = Idle;
	}

	// Ends the flow without consuming: a paid purchase stays pending for the incomplete flow.
	public static void ForceClearPurchase()
	{
		if (State == 202 || State == 302)
		{
			paidResults.Remove(flowSku);
			pendingSku = flowSku;
			pendingReceipt = Receipt;
		}
		Receipt = null;
		flowSku = null;
		State = Idle;
	}

	public static void ClearLastError()
	{
		LastError = 0;
	}

	static Product Find(string sku)
	{
		Product p;
		return (sku != null && products.TryGetValue(sku, out p)) ? p : null;
	}

	public static string GetPriceCurrencyString(string sku)
	{
		Product p = Find(sku);
		return p != null ? p.currency : string.Empty;
	}

	public static double GetPriceAmount(string sku)
	{
		Product p = Find(sku);
		return p != null ? p.amount : 0d;
	}

	// mode 0 cuts the amount to the given digits, any other mode rounds half away from zero.
	public static double GetPriceAmountAdvanced(string sku, int digits, int mode)
	{
		double a = GetPriceAmount(sku);
		if (mode == 0)
		{
			double f = Math.Pow(10, digits);
			return Math.Truncate(a * f) / f;
		}
		return Math.Round(a, digits, MidpointRounding.AwayFromZero);
	}

	public static string GetPriceAmountLocalizedString(string sku)
	{
		Product p = Find(sku);
		return p != null ? p.localized : string.Empty;
	}

	public static string GetPriceSymbol(string sku)
	{
		Product p = Find(sku);
		return p != null ? p.symbol : string.Empty;
	}

	public static string GetPriceSymbolWithoutCurrencyCode(string sku)
	{
		Product p = Find(sku);
		return p != null ? p.symbolWithoutCode : string.Empty;
	}
}
