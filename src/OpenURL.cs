/*
 * Button handler that plays a click sound, shrinks the button briefly, and then opens the site
 * through YManager.
 */
using System.Collections;
using UnityEngine;
 
public class OpenURL : MonoBehaviour
{
    public void Open()
    {
        Singleton<GameManager>.Instance.PlaySound(SoundType.UI, "WebSiteButton", 0);
        // Click is started by name and holds the 0.92 press scale for 0.13 s before opening the
        // site.
        StartCoroutine("Click");
    }
 
    private IEnumerator Click()
    {
        transform.localScale = new Vector3(0.92f, 0.92f, 1);
        yield return new WaitForSeconds(0.13f);
        transform.localScale = Vector3.one;
        OpenSite();
    }
 
    void OpenSite()
    {
        YManager.OpenSite();
    }
}
