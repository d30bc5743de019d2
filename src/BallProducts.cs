using UnityEngine;

// A ball sold in the shop, for money or for diamonds.
[System.Serializable]
public class BallProducts
{
    public int id;
    public string sku;
    public float price;
    public Sprite unlockedSprite;
    public Sprite lockedSprite;
    public Sprite describleSprite;
    // The shop cell made for it.
    [HideInInspector] public GameObject obj;
}
