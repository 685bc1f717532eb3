/// <summary>
/// Choices for a returned hand item; Destroy is 0, the default.
/// </summary>
public enum ReturnHandItemType
{
    Destroy,
    Disable,
    Ignore
}
