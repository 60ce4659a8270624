// Stand-in for the SSP store-billing (in-app purchase) plugin: there is no store here, so it answers unpaid. It is not
// available, product infos end with isExcept, a purchase ends IapSystemExcept/Unavailable, an incomplete-purchase check ends
// Canceled, and no receipt is ever handed over. Only a test's own call (SetAnswerForTest) may make it answer otherwise.
using System;
using System.Collections.Generic;

public static class SSP
{
	public enum Response
	{
		Success,
		DuplicateExcept,
		ExceededNumberOfPurchases,
		NetworkExcept,
		InvalidPurchaseExcept,
	}

	public enum ResultState
	{
		Success,
		Canceled,
		Duplicated,
		ExceededNumberOfPurchases,
		NetworkExcept,
		InvalidPurchaseExcept,
		IapSystemExcept,
	}

	public enum IapSystemExceptReason
	{
		None,
		Unavailable,
		StoreFailed,
		VerifyFailed,
	}

	public enum VerifyFailedReason
	{
		None,
		BadJson,
		BadData,
		InvalidReceipt,
		InvalidSharedSecretKey,
		InvalidReceiveServer,
		Subscription,
		GoogleIabV3AlreadyOwned,
	}

	public delegate void OnResponseFromGameServerCallback(Response response, int responseCode);
	public delegate void OnReceiptCallback(string sku, byte[] receipt, object extraArgs, OnResponseFromGameServerCallback responseCallback);
	public delegate void OnResultCallback(Result result);

	public class PriceInfo
	{
		public string Symbol;
		public string LocalizedAmount;
	}

	public class Result
	{
		public ResultState state;
		public IapSystemExceptReason iapSystemExceptReason;
		public VerifyFailedReason verifyFailedReason;
		public string transactionId = string.Empty;
		public string purchaseData = string.Empty;
		public string dataSignature = string.Empty;
		public string skuDetail = string.Empty;
		public int gameServerRespondeCode = -1;
	}

	static readonly List<string> skus = new List<string>();
	static ResultState purchaseState = ResultState.IapSystemExcept;

	public static bool IsAvailable { get; private set; }

	// For tests only (nothing in the game calls it): availability and the state a purchase ends with. Still no receipt.
	public static void SetAnswerForTest(bool isAvailable, ResultState purchaseEndState)
	{
		IsAvailable = isAvailable;
		purchaseState = purchaseEndState;
	}

	public static void Open()
	{
		skus.Clear();
	}

	public static void Close()
	{
		skus.Clear();
	}

	public static void PushSku(string sku)
	{
		skus.Add(sku);
	}

	public static void StartReadProductInfos(float timeout, Action<bool> callback)
	{
		callback(true);
	}

	public static PriceInfo GetPrice(string sku)
	{
		return null;
	}

	public static void StartPurchase(string sku, string payload, object extraArgs, OnReceiptCallback receiptCallback, OnResultCallback resultCallback)
	{
		var result = new Result { state = purchaseState };
		if (ResultState.IapSystemExcept == purchaseState)
		{
			result.iapSystemExceptReason = IapSystemExceptReason.Unavailable;
		}
		resultCallback(result);
	}

	public static void StartIncompletePurchase(object extraArgs, OnReceiptCallback receiptCallback, OnResultCallback resultCallback, int maxCount, bool finishAll)
	{
		resultCallback(new Result { state = ResultState.Canceled });
	}
}
