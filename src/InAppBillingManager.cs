/*
 * Starts credit purchases and reacts to their outcome. BuyItem asks a Java billing class to buy a
 * product. The ProductPurchased, ProductPurchaseCanceled and ProductPurchaseFailed methods handle
 * the result, and only a completed purchase changes game state.
 */
using UnityEngine;

public class InAppBillingManager : MonoBehaviour
{
	public static InAppBillingManager singleton;

	private bool isBillingSupported = true;

	void Awake()
	{
		if(singleton != null) Debug.LogError("There are two InAppBillingManagers in the scene");
		singleton = this;
		name = "InAppBillingManager";
	}

	void Start()
	{
	}

	public void ProductPurchased(string productId)
	{
		Debug.Log("Product purchased: " + productId);
		// Grants 5000 credits whatever productId contains, then refreshes the warmup state so it
		// reflects the new balance.
		Store.singleton.BonusCaptured(5000);
		WarmupManager.singleton.RefreshWarmupState();
	}

	public void ProductPurchaseCanceled(string error)
	{
		Debug.Log("Product purchase canceled: " + error);
	}

	public void ProductPurchaseFailed(string error)
	{
		Debug.Log("Product purchase failed: " + error);
	}

	public void BuyItem(string productId)
	{
		if(!isBillingSupported)
		{
			Debug.Log("In app billing is not supported");
			return;
		}

		AndroidJavaClass cls_Store = new AndroidJavaClass("com.allenia.inappbilling.BustedBilling");
		bool success = cls_Store.CallStatic<bool>("BuyItem", productId); 
		if(!success) Debug.Log("Unable to reach the billing service");
	}

	public void GetCredits()
	{
		// In the editor the purchase is simulated by calling ProductPurchased directly, with no
		// billing service involved.
		if(Application.isEditor)
			ProductPurchased("5000credits");
		else
			BuyItem("5000credits");
	}
}
