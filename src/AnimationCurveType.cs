/// <summary>
/// Selects which property an animation curve drives: position, rotation, scale or rect position.
/// </summary>
public enum AnimationCurveType
{
    Position,
    Rotation,
    Scale,
    RectPosition
}
