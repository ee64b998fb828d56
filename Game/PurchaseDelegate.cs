/// <summary>
/// The result of an iOS store purchase, for the product bought.
/// </summary>
public delegate void PurchaseDelegate(string productId);
