// Stands in for the billing service (the phone's in-app store): it lists the products the host offers; every purchase answers unpaid unless a test's own call sets NextAnswerPaid, and then only for an offered product.
using System;
using System.Collections.Generic;
using System.Linq;

public class inAppProduct
{
	public string id;
	public string price_formatted;

	public inAppProduct(string id, string price_formatted) { this.id = id; this.price_formatted = price_formatted; }
}

public class inApp
{
	static inAppProduct[] offered = new inAppProduct[0];
	public static List<inAppProduct> products;
	public static bool NextAnswerPaid;

	public inApp(List<inAppProduct> products) { inApp.products = products; }

	public static void SetProducts(params inAppProduct[] p) { offered = p; }

	public static void Reset() { offered = new inAppProduct[0]; products = null; NextAnswerPaid = false; }

	public static List<inAppProduct> requestProducts(IEnumerable<string> ids) { return offered.Where(p => ids.Contains(p.id)).ToList(); }

	public static void getProducts() { products = offered.ToList(); }

	public static inAppProduct getProductForId(string id) { return products == null ? null : products.Find(p => p.id == id); }

	public static void purchase(string sku, Action<bool> answer)
	{
		bool paid = NextAnswerPaid && offered.Any(p => p.id == sku);
		NextAnswerPaid = false;
		answer(paid);
	}
}
