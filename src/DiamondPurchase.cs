// A diamond pack sold for money.
[System.Serializable]
public class DiamondPurchase
{
    public string sku;
    public int value;
    public float price;
}
