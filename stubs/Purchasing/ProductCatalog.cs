// Stands in for Unity IAP's product catalog (UnityEngine.Purchasing), as the shop reads it:
// ProductCatalog.LoadDefaultCatalog() reads Resources/IAPProductCatalog.json through
// Resources.Load<TextAsset>, a JSON object whose "allProducts" array lists each product's "id",
// "googlePrice": { "value" } and "defaultDescription": { "Title", "Description" }. With no such
// file the catalog is empty.
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
	public class ProductCatalog
	{
		public List<ProductCatalogItem> allProducts = new List<ProductCatalogItem>();

		public static ProductCatalog LoadDefaultCatalog()
		{
			TextAsset asset = Resources.Load<TextAsset>("IAPProductCatalog");
			if (asset == null || string.IsNullOrEmpty(asset.text)) {
				return new ProductCatalog();
			}
			var options = new JsonSerializerOptions { IncludeFields = true };
			ProductCatalog catalog = JsonSerializer.Deserialize<ProductCatalog>(asset.text, options);
			if (catalog == null) {
				return new ProductCatalog();
			}
			if (catalog.allProducts == null) {
				catalog.allProducts = new List<ProductCatalogItem>();
			}
			return catalog;
		}
	}

	public class ProductCatalogItem
	{
		public string id;
		public Price googlePrice = new Price();
		public LocalizedProductDescription defaultDescription = new LocalizedProductDescription();
	}

	public class Price
	{
		public decimal value;
	}

	public class LocalizedProductDescription
	{
		public string Title;
		public string Description;
	}
}
