/*
 * Puts the object at the left edge of the main camera's view, or at that x mirrored across zero
 * when m_isLeft is false, plus m_addPosX, keeping y and z.
 */
using UnityEngine;

public class BorderAuto : MonoBehaviour
{

    [SerializeField]
    private bool m_isLeft;
    [SerializeField]
    private float m_addPosX;

    private void Start()
    {
        this.transform.position = new Vector3(
            Camera.main.ScreenToWorldPoint(Vector3.zero).x * (m_isLeft ? 1 : -1) + m_addPosX, 
            this.transform.position.y,
            this.transform.position.z);
    }

}
