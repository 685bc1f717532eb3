/*
 * Shows one of several sprites for a farm slot, saves the chosen index in PlayerPrefs under the
 * slot type's name, and can show an animated icon linked to its starting point by a line. Start
 * must run first: it caches the icon's components and start position, restores the saved sprite
 * and hides the icon. UpdateLineRenderer, run as a coroutine, redraws that line until the elapsed
 * time reaches the animation's duration; HideIcon resets that time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class FarmItem
{
    public FarmItemType Type;
    public SpriteRenderer SpriteRenderer;
    public List<Sprite> Sprites;
    public int CurrentSpriteIndex;
    public Transform[] ParticlesPositions;

    [Header("Icon")] public Sprite Icon;
    public SpriteRenderer IconSpriteRenderer;

    private AnimationCurveBehaviour _animationCurveBehaviour;
    private LineRenderer _iconLineRenderer;
    private Transform _currentIconTransform;
    private Vector3 _iconStartPosition;

    private float _moveTime;

    public void Start()
    {
        if (IconSpriteRenderer != null)
        {
            _animationCurveBehaviour = IconSpriteRenderer.GetComponent<AnimationCurveBehaviour>();
            _iconLineRenderer = IconSpriteRenderer.GetComponent<LineRenderer>();
            _currentIconTransform = IconSpriteRenderer.transform;
            IconSpriteRenderer.sprite = Icon;
            _iconStartPosition = _currentIconTransform.position;
        }
        
        CurrentSpriteIndex = PlayerPrefs.GetInt(Type.ToString(), 0);
        SetItem(CurrentSpriteIndex);
        HideIcon();
    }

    public void SetItem(int index)
    {
        // An index past the end falls back to 0, so index 5 with 3 sprites shows and saves sprite
        // 0.
        if (Sprites.Count <= index) index = 0;

        CurrentSpriteIndex = index;
        SpriteRenderer.sprite = Sprites[index];
        PlayerPrefs.SetInt(Type.ToString(), index);
    }

    public void ShowIcon()
    {
        if (_animationCurveBehaviour == null) return;

        _animationCurveBehaviour.gameObject.SetActive(true);
        _animationCurveBehaviour.StartAnimate();
    }

    public IEnumerator UpdateLineRenderer()
    {
        if (_iconLineRenderer == null) yield break;

        var position = _iconStartPosition;
        // Both line ends are placed one unit further along z than the points they follow.
        position.z++;
        var iconPosition = _currentIconTransform.position;
        iconPosition.z++;
        _iconLineRenderer.SetPosition(0, position);
        _iconLineRenderer.SetPosition(1, iconPosition);
        
        yield return new WaitForSeconds(Time.deltaTime);
        
        _moveTime += Time.deltaTime;
        // _moveTime is reset only by HideIcon, so a second run without hiding first stops after
        // one step.
        if (_moveTime >= _animationCurveBehaviour.Duration) yield break;

        yield return UpdateLineRenderer();
    }

    public void HideIcon()
    {
        if (_animationCurveBehaviour == null) return;
        
        _moveTime = 0f;
        _animationCurveBehaviour.gameObject.SetActive(false);
    }
}
