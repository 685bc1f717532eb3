/*
 * Falls straight down from the moment it wakes until its trigger first touches something. A
 * collider tagged Basket scores progress and removes the egg at once. Any other collider swaps in
 * the broken sprite and removes the egg two seconds later.
 */
using System.Collections;
using UnityEngine;

public class Egg : MonoBehaviour
{
    public Sprite BreakSprite;
    public float Speed = 1;

    public EggsSceneManager SceneManager;
    private bool _isTriggered;

    private SpriteRenderer _spriteRenderer;
    private Transform _transform;

    private void Awake()
    {
        _transform = GetComponent<Transform>();
        _spriteRenderer = GetComponent<SpriteRenderer>();
        StartCoroutine(MoveDown());
    }

    /// <summary>
    /// Re-launches itself after each short wait, so the fall speed is Speed world units per second,
    /// read again on each step.
    /// </summary>
    private IEnumerator MoveDown()
    {
        _transform.Translate(Vector3.down * Time.deltaTime * Speed);
        yield return new WaitForSeconds(Time.deltaTime);
        if (_isTriggered)
        {
            yield break;
        }
        StartCoroutine(MoveDown());
    }

    private void OnTriggerEnter2D(Collider2D coll)
    {
        if (_isTriggered)
        {
            return;
        }
        // _isTriggered is set in both branches. That ends the fall loop and stops a second
        // collider from counting the same egg.
        if (coll.CompareTag("Basket"))
        {
            _isTriggered = true;
            Singleton<GameManager>.Instance.PlayFarmSound("DropEggToBasket1", 2);
            SceneManager.UpdateProgress();
            Destroy(gameObject);
        }
        else
        {
            _isTriggered = true;
            _spriteRenderer.sprite = BreakSprite;
            var position = _transform.position;
            // Shifts the broken egg one unit along z before it lingers.
            position.z += 1;
            _transform.position = position;
            Singleton<GameManager>.Instance.PlayFarmSound("BrokenEgg", 3);
            Destroy(this.gameObject, 2f);
        }
    }
}
