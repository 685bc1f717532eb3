/*
 * A spinning wheel that turns dragging into wool. Each drag that moves far enough starts a timed
 * spin, and every RotateCountToCreateWool finished spins produce one wool clone. Each clone flies
 * to the next free point in WoolPoints, scales up and adds progress through Sheep, while input
 * stays blocked for a second. Ground wool patches start dissolving once fewer than three wool
 * points remain. ResetToDefault rebuilds the point and patch lists and destroys the spawned
 * clones.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

public class MakeWool : Reset, IDragHandler
{
    public Sheep Sheep;
    public Transform[] WoolPoints;
    public Transform TrashHolder;
    public GameObject WoolPrefab;
    public GameObject Particles;
    public Disolve[] GroundWools;

    public float Speed = 1;
    public float MaxRotateTime = 1;
    public int RotateCountToCreateWool = 5;

    private List<Disolve> _currentGroundWools;
    private List<GameObject> _destroyObjects = new List<GameObject>();
    private Vector3 _lastDragPosition;
    private Vector3 _currentDragPosition;
    private bool _isRotate;

    private bool IsPositionChanged
    {
        get
        {
            // Both axes must move by more than 0.01 world units between drag events for a spin to
            // start.
            return Math.Abs(_lastDragPosition.x - _currentDragPosition.x) > 0.01f &&
                   Math.Abs(_lastDragPosition.y - _currentDragPosition.y) > 0.01f;
        }
    }

    private Transform _transform;
    private float _rotationTime;

    private int _currentRotateCount;
    private Camera _camera;
    private List<Transform> _currentWoolPoints;

    public override void ResetToDefault()
    {
        // Only clones spawned here are destroyed.
        foreach (var obj in _destroyObjects)
        {
            Destroy(obj);
        }
        _destroyObjects.Clear();
        _currentGroundWools = GroundWools.ToList();
        _currentWoolPoints = WoolPoints.ToList();
        _currentRotateCount = 0;
        _rotationTime = 0;
        _isRotate = false;
        _lastDragPosition = Vector3.zero;
        _currentDragPosition = Vector3.zero;
        base.ResetToDefault();
    }

    private void Start()
    {
        _camera = Camera.main;
        _transform = GetComponent<Transform>();
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (GeneralSettings.IsBlockInput)
        {
            return;
        }
        // The pointer position is mapped into world space so it can be compared in the same units
        // as the 0.01 threshold.
        var point = _camera.ScreenToWorldPoint(eventData.position);
        // Shifting the previous point first keeps the comparison between two consecutive drag
        // events.
        _lastDragPosition = _currentDragPosition;
        _currentDragPosition = point;

        // _isRotate stops a second Rotate chain while one is running; it is cleared when a spin
        // reaches MaxRotateTime or the wheel is reset.
        if (IsPositionChanged && !_isRotate)
        {
            _rotationTime = 0;
            _isRotate = true;
            Singleton<GameManager>.Instance.PlayFarmSound("MakeWoolSound", 3);
            StartCoroutine(Rotate());
        }
    }

    /// <summary>
    /// Each pass is one spin step: it turns by Speed degrees per second around the back axis and
    /// re-launches itself until MaxRotateTime seconds have passed.
    /// </summary>
    private IEnumerator Rotate()
    {
        _transform.Rotate(Vector3.back, Time.deltaTime * Speed);
        yield return new WaitForSeconds(Time.deltaTime);
        _rotationTime += Time.deltaTime;
        if (_rotationTime >= MaxRotateTime)
        {
            _currentRotateCount++;
            _isRotate = false;
            // With the default of 5, the fifth finished spin creates wool, and CreateWool resets
            // the count to zero.
            if (_currentRotateCount >= RotateCountToCreateWool)
            {
                StartCoroutine(CreateWool());
            }
        }
        else
        {
            StartCoroutine(Rotate());
        }
    }

    public void Hide()
    {
        // Unblocks input before hiding, since CreateWool blocks it for a second.
        GameManager.UnblockInput();
        gameObject.SetActive(false);
    }

    private IEnumerator CreateWool()
    {
        GameManager.BlockInput();
        _currentRotateCount = 0;
        // The check happens before this wool's point is taken, so with four points the first patch
        // starts dissolving on the third wool.
        if (_currentGroundWools.Count > 0 && _currentWoolPoints.Count < 3)
        {
            var item = _currentGroundWools.First();
            item.Invert = false;
            item.StartDisolve();
            _currentGroundWools.Remove(item);
        }
        // Wool and particles appear 0.15 units below the wheel.
        var position = Transform.position;
        position.y -= 0.15f;
        var particles = Instantiate(Particles, position, Quaternion.identity);
        Destroy(particles, 1f);
        var clone = Instantiate(WoolPrefab, position, Quaternion.identity, TrashHolder);
        _destroyObjects.Add(clone);
        Singleton<GameManager>.Instance.PlayFarmSound("MagicShort", 4);
        clone.gameObject.SetActive(true);
        // Once the points run out, further clones stay where they appeared.
        if (_currentWoolPoints.Count > 0)
        {
            var point = _currentWoolPoints.First();
            clone.GetComponent<Move>().StartMove(point.position);
            _currentWoolPoints.Remove(point);
        }

        clone.GetComponent<Scale>().ScaleUp();
        Sheep.UpdateProgress();
        yield return new WaitForSeconds(1);
        GameManager.UnblockInput();
    }
}
