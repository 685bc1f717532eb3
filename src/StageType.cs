/// <summary>
/// Stage1 to Stage7 take 0 to 6; LevelEnd is -1, outside that range.
/// </summary>
public enum StageType
{
    Stage1, Stage2, Stage3, Stage4, Stage5, Stage6, Stage7, LevelEnd = -1
}
