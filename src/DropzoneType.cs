/// <summary>
/// Any is 0, so an unset DropzoneType field means Any.
/// </summary>
public enum DropzoneType
{
    Any,
    Hole,
    Seed,
    Basket,
    Smoker,
    EmptyCan,
    Destroy,
    Ignore
}
