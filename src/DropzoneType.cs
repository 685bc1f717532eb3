/// <summary>
/// All is 0, so an unset DropzoneType field means All.
/// </summary>
public enum DropzoneType
{
    All,
    Hole,
    Seed,
    Basket,
    Smoker,
    EmptyCan,
    Destroy,
    Ignore
}
