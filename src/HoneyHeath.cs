/*
 * Runs the honey extractor: after a comb is dropped, dragging the pointer turns the circle and
 * slides the comb toward CombMovePosition along the move curve. Each drag gesture allows at most
 * MaxRotateTime of turning, while _step adds up across gestures. When _step reaches 2, the comb is
 * hidden and reset, a Particles clone shows for one second, and progress advances.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

public class HoneyHeath : Reset, IDragHandler
{
    public BaseSceneManager SceneManager;
    public Transform Circle;
    public Reset HoneyComb;
    public Vector3 CombMovePosition;
    public Dropzone Dropzone;
    public float Speed = 1f;
    public float MaxRotateTime = 1f;
    public Transform Particles;

    /// <summary>
    /// This is true only when both x and y moved more than 0.01 between the last two drag events,
    /// so purely horizontal or vertical drags start no turn.
    /// </summary>
    private bool IsPositionChanged =>
        System.Math.Abs(_lastDragPosition.x - _currentDragPosition.x) > 0.01f &&
        System.Math.Abs(_lastDragPosition.y - _currentDragPosition.y) > 0.01f;

    private Camera _camera;
    private Vector3 _lastDragPosition;
    private Vector3 _currentDragPosition;
    private bool _isRotate;
    private float _rotationTime;

    private AnimationCurve _moveCurve;

    private float _step;

    private Vector3 _honeyCombStartPosition;

    private void Start()
    {
        _camera = Camera.main;
        _moveCurve = CurvesHolder.GetCurve(CurveType.Move);
    }
   
    public override void ResetToDefault()
    {
        _step = 0;
        Dropzone.Reset();
        this.Circle.gameObject.SetActive(false);
        HoneyComb.ResetToDefault();
        base.ResetToDefault();
    }

    /// <summary>
    /// Records the comb's start point, which every turn interpolates from, and restarts the
    /// accumulated progress.
    /// </summary>
    public void OnDrop()
    {
        _honeyCombStartPosition = this.HoneyComb.Transform.position;
        this.HoneyComb.gameObject.SetActive(true);
        this.Circle.gameObject.SetActive(true);
        _step = 0f;
    }
    
    public void OnDrag(PointerEventData eventData)
    {
        if (GeneralSettings.IsBlockInput)
        {
            return;
        }
        if (!this.HoneyComb.gameObject.activeSelf) {
            return;
        }
        Vector3 point = _camera.ScreenToWorldPoint(eventData.position);
        _lastDragPosition = _currentDragPosition;
        _currentDragPosition = point;

        // A turn starts only when none is running; _rotationTime restarts but _step is kept, so
        // progress carries over between gestures.
        if (IsPositionChanged && !_isRotate) {
            _rotationTime = 0;
            _isRotate = true;
            Singleton<GameManager>.Instance.PlayRepeatSound("MoveHoneyHeathHandle");
            StartCoroutine(Rotate(2, _honeyCombStartPosition));
        }
    }

    /// <summary>
    /// Each call does one step and starts itself again as a new coroutine. With MaxRotateTime 1,
    /// one gesture adds about 1 to _step, so about two gestures reach the duration of 2.
    /// </summary>
    private IEnumerator Rotate(float duration, Vector3 position)
    {
        if (_step >= duration) {
            Singleton<GameManager>.Instance.StopRepeatSound();
            _isRotate = false;
            Dropzone.Reset();
            this.Circle.gameObject.SetActive(false);
            this.HoneyComb.gameObject.SetActive(false);
            this.HoneyComb.ResetToDefault();
            this.HoneyComb.Transform.position = _honeyCombStartPosition;
            SceneManager.UpdateProgress();
            var obj = Instantiate(Particles, Transform.position, Quaternion.identity);
            Singleton<GameManager>.Instance.PlayFarmSound("MagicShort");
            Destroy(obj.gameObject, 1);
            yield break;
        }
        if (_rotationTime >= MaxRotateTime) {
            Singleton<GameManager>.Instance.StopRepeatSound();
            _isRotate = false;
            yield break;
        }
        Circle.Rotate(Vector3.back, Time.deltaTime * Speed);
        yield return new WaitForSeconds(Time.deltaTime);
        _rotationTime += Time.deltaTime;
        _step += Time.deltaTime;
        // At _step 1 of duration 2, percent is 0.5; LerpUnclamped lets curve values above 1
        // overshoot CombMovePosition.
        float percent = Mathf.Clamp01(_step / duration);
        float curvePercent = _moveCurve.Evaluate(percent);
        HoneyComb.transform.position = Vector3.LerpUnclamped(position, CombMovePosition, curvePercent);
        StartCoroutine(Rotate(duration, position));
    }
}
