/*
 * Registers itself with a scene manager for progress and stage notifications. When the notified
 * stage and progress match its own settings, it fires a UnityEvent and a Vector3 event, either at
 * once or after Delay.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
 
public class OnProgressUpdate : MonoBehaviour, IUpdateProgress, IStageChange
{
    public BaseSceneManager SceneManager;
    public StageType Stage;
    public int Progress = 0;
    public float Delay = 0;
 
    [Header("OnProgressMatch")]
    public UnityEvent InvokeEvent;
    public Vector3 Vector;
    public Vector3Event Vector3Event;
 
    void Awake()
    {
        // Registration happens in Awake, and the Contains checks keep this listener in each list
        // only once.
        List<IUpdateProgress> progressList = SceneManager.UpdateProgressList;
        if (!progressList.Contains(this))
            progressList.Add(this);
 
        List<IStageChange> stageList = SceneManager.StageChangeList;
        if (!stageList.Contains(this))
            stageList.Add(this);
    }
 
    public void OnUpdateProgress(StageType currentStage, int progress)
    {
        if (currentStage == Stage && progress == Progress)
        {
            Invoke();
        }
    }
 
    public void OnStageChange(StageType stage)
    {
        // A Progress of 0 means the events fire on entering the stage.
        if (stage == Stage && Progress == 0)
        {
            Invoke();
        }
    }
 
    private void Invoke()
    {
        // A Delay of zero or less fires both events within the same call.
        if (Delay > 0)
        {
            StartCoroutine(StartInvokeEvent());
        }
        else
        {
            InvokeEvent.Invoke();
            Vector3Event.Invoke(Vector);
        }
    }
 
    IEnumerator StartInvokeEvent()
    {
        yield return new WaitForSeconds(Delay);
        InvokeEvent.Invoke();
        Vector3Event.Invoke(Vector);
    }
}
