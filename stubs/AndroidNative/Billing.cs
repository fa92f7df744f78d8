// Stand-in for the Android Native plugin's in-app billing: no billing service here, so the store never sets up and every purchase fails unpaid.
using System;
using System.Collections.Generic;

public class AndroidNativeSettings
{
	public static readonly AndroidNativeSettings Instance = new AndroidNativeSettings();

	public string base64EncodedPublicKey = "";
}

public class GooglePurchaseTemplate
{
	public string SKU;
	public string developerPayload;
}

public class GoogleProductTemplate
{
	public string SKU;
	public string title;
	public string originalJson;
	public float Price;
	public string PriceCurrencyCode;
}

public class AndroidInventory
{
	public List<GoogleProductTemplate> products = new List<GoogleProductTemplate>();

	public GoogleProductTemplate GetProductDetails(string SKU)
	{
		return products.Find(p => p.SKU == SKU);
	}
}

public class BillingResult
{
	public const int BILLING_RESPONSE_RESULT_OK = 0;
	public const int BILLING_RESPONSE_RESULT_BILLING_UNAVAILABLE = 3;

	public readonly int response;
	public readonly string message;
	public readonly GooglePurchaseTemplate purchase;

	public BillingResult(int response, string message, GooglePurchaseTemplate purchase = null)
	{
		this.response = response;
		this.message = message;
		this.purchase = purchase;
	}

	public bool isSuccess { get { return response == BILLING_RESPONSE_RESULT_OK; } }
}

public class AndroidInAppPurchaseManager : SA_Singleton<AndroidInAppPurchaseManager>
{
	public static event Action<BillingResult> ActionProductPurchased;
	public static event Action<BillingResult> ActionBillingSetupFinished;
	public static event Action<BillingResult> ActionRetrieveProducsFinished;

	public AndroidInventory inventory { get; } = new AndroidInventory();

	/// <summary>
	/// The SKU is ignored in this stub, so inventory.products stays empty and GetProductDetails
	/// returns null. The plugin adds the SKU to the products it requests.
	/// </summary>
	public void AddProduct(string SKU)
	{
	}

	public void loadStore(string base64EncodedPublicKey)
	{
		LoadStore(base64EncodedPublicKey);
	}

	public void LoadStore(string base64EncodedPublicKey)
	{
		if (ActionBillingSetupFinished != null)
			ActionBillingSetupFinished(Unavailable());
	}

	public void retrieveProducDetails()
	{
		if (ActionRetrieveProducsFinished != null)
			ActionRetrieveProducsFinished(Unavailable());
	}

	public void Purchase(string SKU, string DeveloperPayload)
	{
		if (ActionProductPurchased != null)
			ActionProductPurchased(new BillingResult(BillingResult.BILLING_RESPONSE_RESULT_BILLING_UNAVAILABLE, "Billing service unavailable", new GooglePurchaseTemplate { SKU = SKU, developerPayload = DeveloperPayload }));
	}

	static BillingResult Unavailable()
	{
		return new BillingResult(BillingResult.BILLING_RESPONSE_RESULT_BILLING_UNAVAILABLE, "Billing service unavailable");
	}
}
