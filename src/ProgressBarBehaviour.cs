/*
 * Progress bar drawn by scaling a mask's x to the progress fraction, with showing and hiding
 * animated through AnimationCurveBehaviour.
 */
using UnityEngine;
 
public class ProgressBarBehaviour : MonoBehaviour
{
    public Transform MaskTransform;
    public AnimationCurveBehaviour AnimationCurveBehaviour;
 
    public void ResetToDefault() 
    {
        SetProgress(0f);
        // Empties and hides the bar at once, with no animation.
        gameObject.SetActive(false);
    }
 
    public void SetProgress(float progress)
    {
        // Out-of-range values are clamped: 1.4 becomes 1 and -0.2 becomes 0.
        if(progress > 1) progress = 1;
        if (progress < 0) progress = 0; 
        MaskTransform.localScale = new Vector3(progress, MaskTransform.localScale.y, MaskTransform.localScale.z);
    }
 
    public void Show()
    {
        gameObject.SetActive(true);
        AnimationCurveBehaviour.StartAnimate();
    }
 
    public void Hide()
    {
        // Only plays the reverse animation; the object stays active.
        AnimationCurveBehaviour.Revert();
    }
}
