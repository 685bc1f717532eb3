/// <summary>
/// Three fish colours; Red is 0, so an unset field means Red.
/// </summary>
public enum FishType
{
    Red,
    Blue,
    Yellow
}
