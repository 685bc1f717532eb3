/*
 * Snaps the object to the left screen edge, or to its mirror across x = 0, and pushes it further
 * right by Multiplier * SceneSize / 2 when Multiplier exceeds 1.
 */
using System.Collections;
using UnityEngine;

public class BorderFit : MonoBehaviour
{
    [SerializeField]
    private float SceneSize = 1.78f;
    public float Multiplier = 1f;
    [SerializeField]
    private TextAnchor Anchor = TextAnchor.MiddleLeft;

    /// <summary>
    /// Shared by all instances. It is read from the camera only while it is still zero, and that
    /// first read also sets GeneralSettings.ScreenDifference; for example, an edge at -2.67 with
    /// SceneSize 1.78 gives 1.5.
    /// </summary>
    public static float PositionX;

    private void Awake()
    {
        if (PositionX == 0)
        {
            GetPosition();
            GeneralSettings.ScreenDifference = Mathf.Abs(PositionX) / SceneSize;
        }
    }

    private void OnEnable()
    {
        var x = PositionX * (Anchor == TextAnchor.MiddleLeft ? 1 : -1);
        if (Multiplier > 1)
        {
            // For example, Multiplier 2 with SceneSize 1.78 adds 1.78.
            x += Multiplier * (SceneSize / 2);
        }
        transform.position = new Vector3(x, transform.position.y, transform.position.z);
    }

    private IEnumerator SetPosition(Vector3 position)
    {
        yield return new WaitForSeconds(0.1f);
        this.transform.position = position;
    }

    private void GetPosition()
    {
        // The screen origin is the bottom-left corner, so this gives the view's left edge in world
        // units.
        PositionX = Camera.main.ScreenToWorldPoint(Vector2.zero).x;
    }
}
