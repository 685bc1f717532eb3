/*
 * Rate button that plays a sound, holds the button at 0.92 scale for 0.13 s, and then calls
 * YManager.RateApp.
 */
using System.Collections;
using UnityEngine;
 
public class Rate : MonoBehaviour
{
    public void RateUs()
    {
        Singleton<GameManager>.Instance.PlaySound(SoundType.UI, "RateButton", 0);
        StartCoroutine("Click");
    }
 
    private IEnumerator Click()
    {
        transform.localScale = new Vector3(0.92f, 0.92f, 1);
        yield return new WaitForSeconds(0.13f);
        transform.localScale = Vector3.one;
        RateApp();
    }
 
    void RateApp()
    {
        YManager.RateApp();
    }
}
