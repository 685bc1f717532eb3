/*
 * Runs one sunflower hole. ActivateDropzone shows the seed dropzone and arrow. OnSeedDrop reports
 * progress, dissolves the earth, shows the sunflower and turns on the trigger collider. Water
 * entering that trigger plays the growth animation only while it overlaps. When the animation
 * reaches a state tagged Finish, progress is reported again, so each hole calls UpdateProgress
 * twice. ResetToDefault returns the hole's parts to their hidden starting state.
 */
using System.Collections;
using UnityEngine;

public class SunflowerHole : Reset
{
    public BaseSceneManager SceneManager;
    public GameObject Arrow;
    public Disolve Earth;
    public GameObject Sunflower;
    public GameObject SeedDropzone;
    public Animator SunflowerAnimator;
    public Reset Seed;    
    public GameObject Particles;

    private Collider2D _triggerCollider;
    private bool _isSunflowerAnimationStarted;
    private bool _isParticlesShowed;
    public Reset Top;

    public override void Awake()
    {
        _triggerCollider = GetComponent<BoxCollider2D>();
        base.Awake();
    }
    public override void ResetToDefault()
    {
        // The collider is fetched here as well, so a reset that runs before Awake has cached it
        // still works.
        if (_triggerCollider == null)
        {
            _triggerCollider = GetComponent<BoxCollider2D>();
        }
        _triggerCollider.enabled = false;
        Seed.ResetToDefault();
        Arrow.gameObject.SetActive(false);
        _isParticlesShowed = false;
        _isSunflowerAnimationStarted = false;
        
        Sunflower.SetActive(false);
        SunflowerAnimator.enabled = true;
        SeedDropzone.SetActive(false);
        Earth.ResetToDefault();
        Earth.gameObject.SetActive(false);
        Top.ResetToDefault();
        base.ResetToDefault();
    }
    public void ActivateDropzone()
    {
        SeedDropzone.SetActive(true);
        Arrow.gameObject.SetActive(true);
    }
    public void ShowParticles()
    {
        if(_isParticlesShowed)
        {
            return;
        }
        _isParticlesShowed = true;
        // Only one burst per reset: it spawns at the seed, is parented under this hole and is
        // destroyed after one second.
        var particle = Instantiate(Particles, Seed.Transform.position, Quaternion.identity, Transform);
        Destroy(particle, 1);
    }
    public void Grow()
    {
        Seed.gameObject.SetActive(true);
        Top.gameObject.SetActive(true);
    }
    public void OnSeedDrop()
    {
        StartCoroutine(_OnSeedDrop());
    }
    private IEnumerator _OnSeedDrop()
    {
        UpdateProgress();
        SeedDropzone.SetActive(false);
        Arrow.gameObject.SetActive(false);
        Earth.gameObject.SetActive(true);
        Earth.StartDisolve();
        Sunflower.SetActive(true);
        _triggerCollider.enabled = true;
        yield return new WaitForSeconds(1);
    }
    public void UpdateProgress()
    {
        SceneManager.UpdateProgress();
    }
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("Water"))
        {
            // The flag keeps repeated water contacts from starting the trigger and the poll more
            // than once; later contacts only resume the paused animation.
            if(!_isSunflowerAnimationStarted)
            {
                _isSunflowerAnimationStarted = true;
                SunflowerAnimator.enabled = true;
                SunflowerAnimator.SetTrigger("IsStart");
                StartCoroutine(CheckAnimationDone(UpdateProgress, SunflowerAnimator, false));
            }
            SunflowerAnimator.speed = 1;
        }
    }
    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("Water"))
        {
            // Speed 0 freezes the growth, so it only advances while water is on the hole.
            SunflowerAnimator.speed = 0;
        }
    }
    private IEnumerator CheckAnimationDone(System.Action action, Animator animator, bool isDisable = true)
    {
        // Polls every half second by starting a fresh copy of itself, and keeps doing so until
        // layer 0 is in a state tagged Finish.
        yield return new WaitForSeconds(0.5f);

        if (animator.GetCurrentAnimatorStateInfo(0).IsTag("Finish"))
        {
            if (isDisable)
            {
                animator.enabled = false;
            }
            else
            {
                animator.speed = 1;
            }
            action?.Invoke();
            yield break;
        }

        StartCoroutine(CheckAnimationDone(action, animator, isDisable));
    }
}
