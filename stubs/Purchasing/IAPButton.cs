// Stands in for Unity IAP's purchase button (UnityEngine.Purchasing.IAPButton), a component set on
// the shop's buy buttons: at Start it adds itself to its GameObject's Button.onClick, and a tap
// asks the store stand-in (IAPStore below) to buy productId; the answer comes at once through
// onPurchaseComplete(product) or onPurchaseFailed(product, reason).
// There is no app store here, so the store stand-in answers unpaid: every purchase fails with
// PurchaseFailureReason.PurchasingUnavailable. Only a test's own call, IAPStore.testPayNext(), makes
// it answer the next purchase paid (with ProductUnavailable for an id not in the catalog).
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.Purchasing
{
	public class IAPButton : MonoBehaviour
	{
		public string productId;
		public UnityEvent<Product> onPurchaseComplete = new UnityEvent<Product>();
		public UnityEvent<Product, PurchaseFailureReason> onPurchaseFailed = new UnityEvent<Product, PurchaseFailureReason>();

		void Start()
		{
			Button button = GetComponent<Button>();
			if (button != null) {
				button.onClick.AddListener(purchaseProduct);
			}
		}

		void purchaseProduct()
		{
			IAPStore.purchase(this);
		}
	}

	public static class IAPStore
	{
		static int paidAnswers;
		static int transactions;

		/// <summary>For tests only: the store answers the next purchase paid.</summary>
		public static void testPayNext()
		{
			paidAnswers++;
		}

		/// <summary>For tests only: forget paid answers not used yet.</summary>
		public static void testReset()
		{
			paidAnswers = 0;
		}

		internal static void purchase(IAPButton button)
		{
			string id = button.productId;
			var definition = new ProductDefinition(id, id);
			if (paidAnswers == 0) {
				failed(button, new Product(definition, null), PurchaseFailureReason.PurchasingUnavailable);
				return;
			}
			paidAnswers--;
			if (!inCatalog(id)) {
				failed(button, new Product(definition, null), PurchaseFailureReason.ProductUnavailable);
				return;
			}
			transactions++;
			string receipt = "{\"Store\":\"StandIn\",\"TransactionID\":\"standin." + transactions + "\",\"Payload\":\"" + id + "\"}";
			if (button.onPurchaseComplete != null) {
				button.onPurchaseComplete.Invoke(new Product(definition, receipt));
			}
		}

		static void failed(IAPButton button, Product product, PurchaseFailureReason reason)
		{
			if (button.onPurchaseFailed != null) {
				button.onPurchaseFailed.Invoke(product, reason);
			}
		}

		static bool inCatalog(string id)
		{
			foreach (ProductCatalogItem item in ProductCatalog.LoadDefaultCatalog().allProducts) {
				if (item.id == id) {
					return true;
				}
			}
			return false;
		}
	}
}
