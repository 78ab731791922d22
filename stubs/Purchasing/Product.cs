// Stands in for Unity IAP's Product and PurchaseFailureReason (UnityEngine.Purchasing), as the
// shop's purchase handlers read them: product.definition.id, definition.storeSpecificId and
// product.receipt (null until the product has been bought); the reason a purchase failed.
namespace UnityEngine.Purchasing
{
	public enum PurchaseFailureReason
	{
		PurchasingUnavailable,
		ProductUnavailable
	}

	public class ProductDefinition
	{
		internal ProductDefinition(string id, string storeSpecificId)
		{
			this.id = id;
			this.storeSpecificId = storeSpecificId;
		}

		public string id { get; private set; }

		public string storeSpecificId { get; private set; }
	}

	public class Product
	{
		internal Product(ProductDefinition definition, string receipt)
		{
			this.definition = definition;
			this.receipt = receipt;
		}

		public ProductDefinition definition { get; private set; }

		public string receipt { get; private set; }
	}
}
