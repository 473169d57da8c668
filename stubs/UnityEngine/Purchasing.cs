// Stand-in for Unity IAP (UnityEngine.Purchasing and .Security): a billing stand-in for the
// Google Play store that answers unpaid. Every purchase fails as cancelled, unless a test has
// called StandInStore.PayNextPurchase(); only a receipt issued that way passes validation.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using UnityEngine.Purchasing.Security;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable, Subscription }
	public enum PurchaseProcessingResult { Complete, Pending }
	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
	public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, Unknown }

	public static class AppleAppStore { public const string Name = "AppleAppStore"; }
	public static class GooglePlay { public const string Name = "GooglePlay"; }

	/// <summary>A product's IDs in particular stores: new IDs { { "id", GooglePlay.Name }, ... }.</summary>
	public class IDs : IEnumerable<KeyValuePair<string, string>>
	{
		readonly Dictionary<string, string> m_byStore = new Dictionary<string, string>();
		public void Add(string id, params string[] stores) { foreach (var s in stores) m_byStore[s] = id; }
		internal string For(string store) { return m_byStore.TryGetValue(store, out var id) ? id : null; }
		public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return m_byStore.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	public class StandardPurchasingModule
	{
		static readonly StandardPurchasingModule s_instance = new StandardPurchasingModule();
		StandardPurchasingModule() { }
		public static StandardPurchasingModule Instance() { return s_instance; }
	}

	public class ConfigurationBuilder
	{
		internal readonly List<Product> m_products = new List<Product>();
		ConfigurationBuilder() { }
		public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }
		public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
		{
			m_products.RemoveAll(p => p.m_id == id);
			m_products.Add(new Product(id, storeIDs?.For(GooglePlay.Name) ?? id, type));
			return this;
		}
	}

	/// <summary>The store's catalog data of a product. The stand-in's catalog sells every product at 120 JPY.</summary>
	public class ProductMetadata
	{
		internal ProductMetadata() { }
		public decimal localizedPrice { get { return 120m; } }
		public string isoCurrencyCode { get { return "JPY"; } }
	}

	public class Product
	{
		internal readonly string m_id, m_storeId;
		internal readonly ProductType m_type;
		internal Product(string id, string storeId, ProductType type)
		{
			m_id = id;
			m_storeId = storeId;
			m_type = type;
		}
		public ProductMetadata metadata { get; } = new ProductMetadata();
		/// <summary>The stand-in store sells every product it was configured with.</summary>
		public bool availableToPurchase { get { return true; } }
		/// <summary>The receipt of this product's last paid purchase, or null.</summary>
		public string receipt { get; internal set; }
	}

	public class ProductCollection
	{
		readonly Product[] m_all;
		internal ProductCollection(IEnumerable<Product> products) { m_all = products.ToArray(); }
		public Product[] all { get { return m_all; } }
		public Product WithID(string id) { return m_all.FirstOrDefault(p => p.m_id == id) ?? m_all.FirstOrDefault(p => p.m_storeId == id); }
	}

	public class PurchaseEventArgs
	{
		internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
		public Product purchasedProduct { get; }
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(string productId, string payload);
		void ConfirmPendingPurchase(Product product);
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>();
	}

	public interface IAppleExtensions
	{
		void RestoreTransactions(Action<bool> callback);
		void RegisterPurchaseDeferredListener(Action<Product> callback);
	}

	public static class UnityPurchasing
	{
		/// <summary>On a later frame calls listener.OnInitialized with the builder's products, or
		/// OnInitializeFailed(NoProductsAvailable) when it has none.</summary>
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			var products = builder.m_products.ToArray();
			StandInStore.NextFrame(() => {
				if (products.Length == 0) listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
				else {
					var store = new StandInStore.Controller(listener, products);
					listener.OnInitialized(store, store);
				}
			});
		}
	}

	/// <summary>The billing stand-in's own control, for tests.</summary>
	public static class StandInStore
	{
		static bool s_payNext;
		static int s_orders;
		static readonly HashSet<string> s_issued = new HashSet<string>();

		/// <summary>Makes the next purchase, and only that one, succeed: ProcessPurchase then gets a
		/// receipt that CrossPlatformValidator accepts. Only a test's own call may use this; nothing in
		/// the game or the stand-ins calls it.</summary>
		public static void PayNextPurchase() { s_payNext = true; }

		// Runs the action in the next frame (after its Update).
		internal static void NextFrame(Action action)
		{
			int frame = Frames.FrameCount;
			Action handler = null;
			handler = () => {
				if (Frames.FrameCount == frame) return;
				Frames.Updated -= handler;
				action();
			};
			Frames.Updated += handler;
		}

		internal static bool IsIssued(string receipt) { return receipt != null && s_issued.Contains(receipt); }

		internal static string Sign(byte[] key, string json)
		{
			using (var hmac = new HMACSHA256(key)) return Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(json)));
		}

		internal static string Json(Dictionary<string, object> values)
		{
			return JsonSerializer.Serialize(values, new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
		}

		// A Google Play receipt in Unity IAP's form: {Store, TransactionID, Payload: {json, signature}}.
		static string Issue(Product product, string payload)
		{
			s_orders++;
			var orderId = "GPA.0000-0000-0000-" + s_orders.ToString("D5");
			var purchase = Json(new Dictionary<string, object> {
				{ "orderId", orderId },
				{ "packageName", Application.bundleIdentifier },
				{ "productId", product.m_storeId },
				{ "purchaseTime", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() },
				{ "purchaseState", 0 },
				{ "developerPayload", payload ?? "" },
				{ "purchaseToken", "token." + orderId },
			});
			var inner = Json(new Dictionary<string, object> { { "json", purchase }, { "signature", Sign(GooglePlayTangle.Data(), purchase) } });
			var receipt = Json(new Dictionary<string, object> { { "Store", GooglePlay.Name }, { "TransactionID", orderId }, { "Payload", inner } });
			s_issued.Add(receipt);
			return receipt;
		}

		internal sealed class Controller : IStoreController, IExtensionProvider, IAppleExtensions
		{
			readonly IStoreListener m_listener;
			readonly ProductCollection m_products;
			readonly HashSet<Product> m_pending = new HashSet<Product>();

			public Controller(IStoreListener listener, Product[] products)
			{
				m_listener = listener;
				m_products = new ProductCollection(products);
			}

			public ProductCollection products { get { return m_products; } }

			public void InitiatePurchase(string productId, string payload) { InitiatePurchase(m_products.WithID(productId), payload); }

			/// <summary>Ends on a later frame in OnPurchaseFailed(UserCancelled), or in ProcessPurchase
			/// when PayNextPurchase was called before.</summary>
			void InitiatePurchase(Product product, string payload)
			{
				if (product == null || !m_products.all.Contains(product)) {
					NextFrame(() => m_listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable));
					return;
				}
				bool paid = s_payNext;
				s_payNext = false;
				NextFrame(() => {
					if (!paid) {
						m_listener.OnPurchaseFailed(product, PurchaseFailureReason.UserCancelled);
						return;
					}
					product.receipt = Issue(product, payload);
					m_pending.Add(product);
					if (m_listener.ProcessPurchase(new PurchaseEventArgs(product)) == PurchaseProcessingResult.Complete) m_pending.Remove(product);
				});
			}

			public void ConfirmPendingPurchase(Product product) { m_pending.Remove(product); }

			public T GetExtension<T>() { return this is T t ? t : default(T); }

			/// <summary>Nothing bought here can be restored: answers true (done) on a later frame.</summary>
			public void RestoreTransactions(Action<bool> callback) { NextFrame(() => callback(true)); }
			/// <summary>This store never defers a purchase, so the listener is not called.</summary>
			public void RegisterPurchaseDeferredListener(Action<Product> callback) { }
		}
	}
}

namespace UnityEngine.Purchasing.Security
{
	/// <summary>The store keys the validator is built with (the stand-in's own).</summary>
	public static class GooglePlayTangle
	{
		public static byte[] Data() { return Encoding.UTF8.GetBytes("Quavibex stand-in Google Play key"); }
	}
	public static class AppleTangle
	{
		public static byte[] Data() { return Encoding.UTF8.GetBytes("Quavibex stand-in Apple root certificate"); }
	}

	public class IAPSecurityException : Exception
	{
		public IAPSecurityException(string message) : base(message) { }
	}

	public interface IPurchaseReceipt
	{
		string productID { get; }
		string transactionID { get; }
	}

	public class GooglePlayReceipt : IPurchaseReceipt
	{
		internal GooglePlayReceipt(string productID, string transactionID)
		{
			this.productID = productID;
			this.transactionID = transactionID;
		}
		public string productID { get; }
		public string transactionID { get; }
	}

	public class AppleInAppPurchaseReceipt : IPurchaseReceipt
	{
		internal AppleInAppPurchaseReceipt() { }
		public string productID { get; }
		public string transactionID { get; }
	}

	public class CrossPlatformValidator
	{
		readonly byte[] m_googleKey;
		readonly string m_bundleId;

		public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
		{
			m_googleKey = googlePublicKey;
			m_bundleId = appBundleId;
		}

		/// <summary>The purchases in a receipt that the billing stand-in issued for a paid purchase,
		/// signed with this validator's Google key and for its app; any other receipt throws.</summary>
		public IPurchaseReceipt[] Validate(string unityIAPReceipt)
		{
			if (!StandInStore.IsIssued(unityIAPReceipt)) throw new IAPSecurityException("Receipt was not issued by the store");
			using (var receipt = JsonDocument.Parse(unityIAPReceipt))
			using (var payload = JsonDocument.Parse(receipt.RootElement.GetProperty("Payload").GetString())) {
				var json = payload.RootElement.GetProperty("json").GetString();
				if (StandInStore.Sign(m_googleKey, json) != payload.RootElement.GetProperty("signature").GetString()) throw new IAPSecurityException("Invalid signature");
				using (var purchase = JsonDocument.Parse(json)) {
					var p = purchase.RootElement;
					if (p.GetProperty("packageName").GetString() != m_bundleId) throw new IAPSecurityException("Invalid bundle id");
					return new IPurchaseReceipt[] { new GooglePlayReceipt(p.GetProperty("productId").GetString(), p.GetProperty("orderId").GetString()) };
				}
			}
		}
	}
}
