/// <summary>
/// Receives the current stage together with an integer progress value.
/// </summary>
public interface IUpdateProgress
{
    void OnUpdateProgress(StageType currentStage, int progress);
}
