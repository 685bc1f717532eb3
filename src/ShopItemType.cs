/// <summary>
/// Shop goods and farm upgrades; Carrot is 0 and Background is 15.
/// </summary>
public enum ShopItemType
{
    Carrot,
    Apple,
    Hay,
    Fish,
    Honey,
    Sunflower,
    Tomatoes,
    Milk,
    Eggs,
    Wool,
    Coin,
    Fence,
    FarmHay,
    House,
    Road,
    Background
}
