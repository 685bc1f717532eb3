/// <summary>
/// Lists farm decor kinds; Background is 0, so an unset field means Background.
/// </summary>
public enum FarmItemType
{
    Background,
    Fence,
    Road,
    Hay,
    House
}
