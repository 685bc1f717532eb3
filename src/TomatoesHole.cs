/*
 * Runs one tomato hole across the stages. Digging swaps the hole earth for a pile, throwing the
 * shovel shows the earth pieces and reports progress, and dropping a seed dissolves the earth,
 * shows the bush and reports progress. Water on the trigger plays the bush animation, which
 * reports progress once more when it finishes. The hole registers itself in the scene manager's
 * StageChangeList, so OnStageChange enables the seed dropzone, then the collider and bush, and
 * finally freezes the bush animator.
 */
using System.Collections;
using UnityEngine;

public class TomatoesHole : Reset, IStageChange
{
    public BaseSceneManager SceneManager;
    public Transform Particles;
    public Disolve HoleEarthDisolve;
    public GameObject HoleEarthHolder;
    public Disolve EarthHolder;
    public GameObject[] Earth;
    public Dropzone GroundDropzone;
    public GameObject DigShovel;
    public Collider2D Collider2D; 
    public Collider2D EarthCollider2D;
    public Dropzone SeedDropzone;
    public Animator BushAnimator;
    public GameObject Seed;
    public GameObject Bush;

    private bool _isDigDone;
    private bool _isBushAnimationStarted;

    public override void Awake()
    {
        // Registration is skipped when the hole is already listed, so it receives each stage
        // change only once.
        if(!SceneManager.StageChangeList.Contains(this))
        {
            SceneManager.StageChangeList.Add(this);
        }
        base.Awake();
    }
    public void UpdateProgress()
    {
        SceneManager.UpdateProgress();
    }
    public void OnDig(GameObject gameObj)
    {
        // Only a dig on this hole's own object counts, and only the first one; later digs are
        // ignored until a reset clears the flag.
        if (gameObj == gameObject)
        {
            if (!_isDigDone)
            {
                _isDigDone = true;
                Collider2D.enabled = false;
                HoleEarthHolder.gameObject.SetActive(false);
                EarthHolder.gameObject.SetActive(true);
            }
        }
    }
    public void OnDrop()
    {
        Seed.gameObject.SetActive(true);
        HoleEarthDisolve.StartDisolve();
        EarthHolder.StartDisolve();
        Seed.gameObject.SetActive(false);
        Bush.gameObject.SetActive(true);
        UpdateProgress();
    }
    public override void ResetToDefault()
    {
        _isBushAnimationStarted = false;
        // Stopping coroutines first cancels a pending throw or animation poll, so neither can
        // report progress after the reset.
        StopAllCoroutines();
        BushAnimator.gameObject.SetActive(false);
        BushAnimator.enabled = true;
        SeedDropzone.Reset();
        SeedDropzone.gameObject.SetActive(false);
        Bush.gameObject.SetActive(false);
        HoleEarthHolder.gameObject.SetActive(true);
        Seed.gameObject.SetActive(false);
        EarthHolder.gameObject.SetActive(false);
        DigShovel.gameObject.SetActive(false);
        Collider2D.enabled = true;
        EarthCollider2D.enabled = true;

        foreach (var item in Earth)
        {
            item.gameObject.SetActive(false);
        }
        _isDigDone = false;
        base.ResetToDefault();
    }

    public void OnStageChange(StageType stage)
    {
        switch (stage)
        {
            case StageType.Stage2:
                SeedDropzone.gameObject.SetActive(true);
                break;
            
            case StageType.Stage3:
                Collider2D.enabled = true;
                BushAnimator.gameObject.SetActive(true); 
                break;

            case StageType.Stage4:
                BushAnimator.enabled = false;
                break;
        }
    }
    public void OnThrow() => StartCoroutine(_Throw());
    private IEnumerator _Throw()
    {
        // The shovel shows for three seconds. Then the earth collider is switched off and the
        // earth pieces appear with a one-second particle burst.
        DigShovel.SetActive(true);
        yield return new WaitForSeconds(3);
        Singleton<GameManager>.Instance.PlayFarmSound("MagicShort",3);
        DigShovel.SetActive(false);
        EarthCollider2D.enabled = false;
        Transform particle = Instantiate(Particles, EarthHolder.transform.position, Quaternion.identity);
        Destroy(particle.gameObject, 1);

        foreach (var e in Earth)
        {
            e.gameObject.SetActive(true);
        }
        // Yielding 0 delays progress and the re-enabling of the drag item by one frame after the
        // earth pieces are activated.
        yield return 0;

        UpdateProgress();
        GroundDropzone.SetActiveDragItem(true);
    }
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("Water"))
        {
            // Only the first water contact starts the animation and its poll; later contacts
            // resume it from speed 0.
            if (!_isBushAnimationStarted)
            {
                _isBushAnimationStarted = true;
                BushAnimator.enabled = true;
                BushAnimator.SetTrigger("IsStart");
                StartCoroutine(CheckAnimationDone(UpdateProgress, BushAnimator, false));
            }
            BushAnimator.speed = 1;
        }
    }
    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("Water"))
        {
            BushAnimator.speed = 0;
        }
    }
    private IEnumerator CheckAnimationDone(System.Action action, Animator animator, bool isDisable = true)
    {
        // Waiting Time.deltaTime checks about once a frame. Each pass starts a new coroutine until
        // layer 0 reaches a state tagged Finish.
        yield return new WaitForSeconds(Time.deltaTime);

        if (animator.GetCurrentAnimatorStateInfo(0).IsTag("Finish"))
        {
            // The burst is placed 0.6 units above the hole and removed after one second.
            Vector3 newPosition = Transform.position;
            newPosition.y += 0.6f;
            Transform particle = Instantiate(Particles, newPosition, Quaternion.identity);
            Singleton<GameManager>.Instance.PlayFarmSound("MagicShort");
            Destroy(particle.gameObject, 1);
            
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
