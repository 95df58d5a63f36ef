/*
 * Wraps a Google Play SKU record as a read-only product for display: the constructor copies the
 * id, price, title and description, and turns the price currency code into a display symbol
 * through ConvertCountryCodeToCurrencyCode.
 */
using UnityEngine;

public class IAPProduct {	
	public IAPProduct(GoogleSkuInfo prod)
	{
		productId = prod.productId;		

		price = prod.price;
		currencyCode = ConvertCountryCodeToCurrencyCode(prod.priceCurrencyCode);

		title = prod.title;
		description = prod.description;		
	}
	public string productId { get; private set; }
	public IAPItem iapItem { get; private set; }
	public string price { get; private set; }
	public string currencyCode { get; private set; }
	public string title { get; private set; }
	public string description { get; private set; }

	public override string ToString ()
	{
		return string.Format ("[IAPProduct[: productId: {0}, title: {1}, price: {2}, description: {3}, priceCurrencyCode: {4}]", productId, title, price,description,currencyCode);
	}

	/// <summary>
	/// The code is matched exactly and case-sensitively against a fixed table. Any code not listed,
	/// including null, keeps the default "$". So "EUR" gives "€", while "USD" or "eur" give "$".
	/// </summary>
	public static string ConvertCountryCodeToCurrencyCode(string inputString)
	{
		string returnVal = "$";

		switch(inputString)
		{

		case "BOB": returnVal = "$b"; break;
		case "BRL": returnVal = "R$"; break;
		case "BYR": returnVal = "р."; break;
		case "BZD": returnVal = "BZ$"; break;
		case "CNY": returnVal = "¥"; break;
		case "CHF": returnVal = "fr."; break;
		case "CRC": returnVal = "₡"; break;
		case "EUR": returnVal = "€"; break;
		case "GBP": returnVal = "£"; break;
		case "GTQ": returnVal = "Q"; break;
		case "HKD": returnVal = "HK$"; break;
		case "JPY": returnVal = "¥"; break;
		case "NOK": returnVal = "kr"; break;
		case "PYG": returnVal = ""; break;
		case "SEK": returnVal = "kr"; break;
		case "UYU": returnVal = "$U"; break;
		
		}

		return returnVal;
	}
}
