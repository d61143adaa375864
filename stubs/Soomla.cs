// Stand-in for the Soomla store (namespace Soomla.Store), a billing service: it keeps the
// catalogue and answers unpaid. Nothing is ever bought; only a test's own GiveItem gives an item.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Soomla.Store {

	public interface IStoreAssets {
		int GetVersion();
		VirtualCurrency[] GetCurrencies();
		VirtualGood[] GetGoods();
		VirtualCurrencyPack[] GetCurrencyPacks();
		VirtualCategory[] GetCategories();
	}

	public class PurchaseType {
	}

	public class PurchaseWithMarket : PurchaseType {
		public string productId;
		public double price;

		public PurchaseWithMarket(string productId, double price) {
			this.productId = productId;
			this.price = price;
		}
	}

	public class VirtualItem {
		public string Name, Description, ItemId;

		public VirtualItem(string name, string description, string itemId) {
			Name = name;
			Description = description;
			ItemId = itemId;
		}
	}

	public class VirtualCurrency : VirtualItem {
		public VirtualCurrency(string name, string description, string itemId) : base(name, description, itemId) {
		}
	}

	public class PurchasableVirtualItem : VirtualItem {
		public PurchaseType PurchaseType;

		public PurchasableVirtualItem(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId) {
			PurchaseType = purchaseType;
		}
	}

	public class VirtualGood : PurchasableVirtualItem {
		public VirtualGood(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId, purchaseType) {
		}
	}

	public class LifetimeVG : VirtualGood {
		public LifetimeVG(string name, string description, string itemId, PurchaseType purchaseType) : base(name, description, itemId, purchaseType) {
		}
	}

	public class VirtualCurrencyPack {
	}

	public class VirtualCategory {
	}

	public static class StoreEvents {
		// Never raised here: nothing is ever bought.
#pragma warning disable CS0067
		public static event Action<PurchasableVirtualItem, string> OnItemPurchased;
#pragma warning restore CS0067
		public static event Action OnSoomlaStoreInitialized;

		internal static void Initialized() {
			OnSoomlaStoreInitialized?.Invoke();
		}
	}

	public static class SoomlaStore {
		internal static IStoreAssets assets;

		public static void Initialize(IStoreAssets storeAssets) {
			assets = storeAssets;
			StoreEvents.Initialized();
		}

		/// <summary>
		/// Only logs; unlike the real store, no billing service is started.
		/// </summary>
		public static void StartIabServiceInBg() {
			Debug.Log("[store] billing service started");
		}

		public static void StopIabServiceInBg() {
			Debug.Log("[store] billing service stopped");
		}

		/// <summary>
		/// Answers unpaid: nothing is bought and OnItemPurchased is not raised.
		/// </summary>
		public static void BuyMarketItem(string productId, string payload) {
			Debug.Log("[store] purchase of " + productId + " asked: not paid, nothing bought");
		}

		/// <summary>
		/// Only logs; the real store asks the market for past purchases.
		/// </summary>
		public static void RestoreTransactions() {
			Debug.Log("[store] restore asked: nothing to restore");
		}
	}

	public static class StoreInventory {
		/// <summary>
		/// Balances live only in this dictionary and are lost when the process ends, whereas the
		/// real store keeps them on the device.
		/// </summary>
		private static Dictionary<string, int> balances = new Dictionary<string, int>();

		public static int GetItemBalance(string itemId) {
			return balances.TryGetValue(itemId, out int balance) ? balance : 0;
		}

		public static void GiveItem(string itemId, int amount) {
			balances[itemId] = GetItemBalance(itemId) + amount;
		}

		public static void TakeItem(string itemId, int amount) {
			balances[itemId] = GetItemBalance(itemId) - amount;
		}
	}
}
