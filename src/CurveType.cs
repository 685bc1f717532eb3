/// <summary>
/// Distinguishes four curve kinds; BusketMove is 0, so an unset field means BusketMove.
/// </summary>
public enum CurveType
{
    BusketMove,
    Rotation,
    Move,
    FishRod
}
