/// <summary>
/// Names the character move points; Start is 0 and End is 3.
/// </summary>
public enum CharacterMove 
{
    Start,
    NextLevel,
    StartLevel,
    End
}
