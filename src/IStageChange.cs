/// <summary>
/// Receives notice when the current StageType changes to a new stage.
/// </summary>
public interface IStageChange
{
    void OnStageChange(StageType stage);
}
