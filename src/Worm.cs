/*
 * A draggable worm that patrols left and right within MoveRange around its start point. It plays a
 * move sound every two seconds and shows a guide arrow while the egg scene is on its first feed.
 * Start subscribes to DragBehaviour's begin and end events, so the arrow hides while dragging and
 * may return on release.
 */
using System.Collections;
using UnityEngine;

public class Worm : MonoBehaviour
{
    public EggsSceneManager EggsSceneManager;
    public GameObject Arrow;
    public float MoveRange = 0.4f;

    private Transform _transform;
    private Vector3 _moveDirection = Vector3.left;
    private SpriteRenderer _spriteRenderer;
    private DragBehaviour _dragBehaviour;
    private float _maxRight;
    private float _maxLeft;

    private void Start()
    {
        Singleton<GameManager>.Instance.PlayFarmSound("MagicWormAppear", 1);
        _dragBehaviour = GetComponent<DragBehaviour>();
        _dragBehaviour.OnBeginDragEvent.AddListener(OnBeginDrag);
        _dragBehaviour.OnEndDragEvent.AddListener(OnEndDrag);
        _transform = GetComponent<Transform>();
        // With MoveRange 0.4 and a start x of 1, the worm moves between 0.8 and 1.2.
        _maxLeft = _transform.position.x - MoveRange / 2f;
        _maxRight = _transform.position.x + MoveRange / 2f;
        _spriteRenderer = GetComponent<SpriteRenderer>();

        StartMove();
        ShowArrow(true);
    }

    void OnBeginDrag()
    {
        ShowArrow(false);
        Singleton<GameManager>.Instance.PlaySound(SoundType.Farm, "PickWorm", 4);
    }

    void OnEndDrag()
    {
        ShowArrow(true);
    }

    private void ShowArrow(bool isShow)
    {
        // Hiding needs only the arrow, while showing also needs the scene manager and its
        // IsFirstTime flag.
        if (!isShow && Arrow != null)
        {
            Arrow.gameObject.SetActive(false);
        }
        if (!isShow || Arrow == null || EggsSceneManager == null)
        {
            return;
        }
        if (EggsSceneManager.IsFirstTime)
        {
            Arrow.gameObject.SetActive(true);
        }

    }

    public void StartMove()
    {
        // StartCoroutine cannot run on an inactive object, so an inactive worm stays still.
        if (!gameObject.activeSelf)
        {
            return;
        }
        StartCoroutine(Move());
        StartCoroutine(MoveSound());
    }

    private IEnumerator MoveSound()
    {
        Singleton<GameManager>.Instance.PlaySound(SoundType.Farm, "WormMove", 3);
        yield return new WaitForSeconds(2);
        StartCoroutine(MoveSound());
    }

    private IEnumerator Move()
    {
        // The sprite faces right only while moving right.
        _spriteRenderer.flipX = _moveDirection == Vector3.right;
        // Moves at 0.1 world units per second.
        _transform.Translate(_moveDirection * Time.deltaTime * 0.1f);
        yield return new WaitForSeconds(Time.deltaTime);

        // The bounds are checked after the step, so the worm can pass a bound by one step before
        // it turns.
        if (_transform.position.x >= _maxRight)
        {
            _moveDirection = Vector3.left;
        }

        if (_transform.position.x <= _maxLeft)
        {
            _moveDirection = Vector3.right;
        }

        StartCoroutine(Move());
    }
}
