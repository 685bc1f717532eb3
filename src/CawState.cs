/// <summary>
/// Lists the CawState values; Idle is 0, so an unset CawState field reads Idle.
/// </summary>
public enum CawState
{
    Idle,
    Eating,
    OpenMouth,
    Milking,
    Tap
}
