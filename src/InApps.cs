/*
 * Declares the store catalogue handed to SoomlaStore.Initialize: one virtual currency and one
 * lifetime good, "no_ads", bought through the market for 0.99, with no currency packs or
 * categories. GameController checks the same item id after a purchase and when the store starts.
 */
using UnityEngine;
using Soomla.Store;
public class InApps : IStoreAssets {
	
	public const string CURRENCY_ITEM_ID = "coins";
	
	public const string NO_ADS_LIFETIME_PRODUCT_ID = "no_ads";
	
	
	// CURRENCIES
	
	public static VirtualCurrency IN_CURRENCY = new VirtualCurrency(
		"Coins", // name
		"" ,// description
		CURRENCY_ITEM_ID // item id
		);
	
	// PURCHASE TYPES
	
	//real money - removes ads
	public static VirtualGood NO_ADS_LTVG = new LifetimeVG(
		"No Ads", // name
		"No More Ads!", // description
		NO_ADS_LIFETIME_PRODUCT_ID, // item id
		new PurchaseWithMarket(NO_ADS_LIFETIME_PRODUCT_ID, 0.99));
	
	
	//Method
	public int GetVersion() { return 0;}
	
	public VirtualCurrency[] GetCurrencies() {
		return new VirtualCurrency[]{IN_CURRENCY};
	}
	
	public	VirtualGood[] GetGoods() {
		return new VirtualGood[] {NO_ADS_LTVG};
	}
	
	public VirtualCurrencyPack[] GetCurrencyPacks() {
		return new VirtualCurrencyPack[]{};
	}
	
	public VirtualCategory[] GetCategories() {
		return new VirtualCategory[] {};
	}
}
