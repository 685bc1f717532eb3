/*
 * Switches a draggable sprite group's mask behaviour around drags. When a drag begins, all sprites
 * stop using the mask; one second after a failed drop, they draw only inside the mask again.
 * Activate enables the collider and makes every sprite fully opaque.
 */
using System.Collections;
using UnityEngine;

public class BoardShip : MonoBehaviour
{
    public DragBehaviour DragBehaviour;
    public Collider2D Collider2D;
    public SpriteRenderer[] Sprites;
    public Transform Transform;
    
    private void Awake()
    {
        DragBehaviour.OnBeginDragEvent.AddListener(OnBeginDrag);
        DragBehaviour.OnDropFailedEvent.AddListener(OnEndDrag);
    }

    private void OnBeginDrag()
    {
        foreach (var spriteRenderer in Sprites)
        {
            spriteRenderer.maskInteraction = SpriteMaskInteraction.None;
        }
    }
    
    private void OnEndDrag()
    {
        // StartCoroutine fails on an inactive GameObject, so a hidden ship keeps its unmasked
        // sprites.
        if (gameObject.activeSelf)
        {
            StartCoroutine(_OnEndDrag());
        }
    }
    
    private IEnumerator _OnEndDrag()
    {
        yield return new WaitForSeconds(1f);
        
        foreach (var spriteRenderer in Sprites)
        {
            spriteRenderer.maskInteraction = SpriteMaskInteraction.VisibleInsideMask;
        }
    }

    public void Activate()
    {
        Collider2D.enabled = true;
        SetAlfa(1);
    }

    private void SetAlfa(float value)
    {
        foreach (var spriteRenderer in Sprites)
        {
            // Color is a struct, so it is copied, its alpha changed, and the copy written back.
            var color = spriteRenderer.color;
            color.a = value;
            spriteRenderer.color = color;
        }
    }
}
