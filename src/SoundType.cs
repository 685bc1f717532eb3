/// <summary>
/// Sound categories; UI is 0, so an unset field means UI.
/// </summary>
public enum SoundType {
    UI,
    Background,
    Random,
    Farm
}
