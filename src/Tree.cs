/*
 * Runs the tree planting spot through its stages. Shovel digs and throws move earth pieces in
 * three rounds, a dropped seed shows the tree and dissolves the earth, and water and fertilizer
 * touching the trigger play their animations only while they overlap. OnStageChange swaps the
 * shovel dropzone for the seed dropzone and turns the trigger collider on and off. Progress goes
 * to the scene manager after each throw, after the seed drop and after each finished animation.
 */
using System.Collections;
using UnityEngine;

public class Tree : Reset
{
    public BaseSceneManager SceneManager;

    [Header("Stage 1")] public GameObject ShovelDropzone;

    public GameObject DigShovel;
    public Dropzone GroundDropzone;
    public GameObject[] TreeEarth;
    public Disolve TreeEarthHolder;
    public GameObject[] Earth;
    public Disolve EarthHolder;

    [Header("Stage 2")]
    public Dropzone SeedDropzone;

    public GameObject TreeImage;

    [Header("Stage 4")]
    public Collider2D Collider2D;

    public Animator FertilizerAnimator;

    public Animator TreeAnimator;

    public Transform Particles;

    private int _currentEarthIndex;

    public void UpdateProgress()
    {
        SceneManager.UpdateProgress();
    }
    public override void ResetToDefault()
    {
        // Stopping coroutines cancels a pending throw, shovel dropzone delay or animation poll,
        // and _currentEarthIndex goes back to the first earth piece.
        StopAllCoroutines();
        Collider2D.enabled = false;
        TreeAnimator.enabled = false;
        TreeImage.SetActive(false);
        ShovelDropzone.gameObject.SetActive(true);
        SeedDropzone.gameObject.SetActive(false);
        _currentEarthIndex = 0;
        base.ResetToDefault();
    }
    
    public void OnStageChange(StageType stage)
    {
        switch (stage)
        {
            case StageType.Stage2:
                ShovelDropzone.gameObject.SetActive(false);
                SeedDropzone.gameObject.SetActive(true);
                break;
            
            case StageType.Stage3:
                Collider2D.enabled = true;
                break;

            // Disabling the tree animator here lets the next water contact start it, because
            // OnTriggerEnter2D only starts it while it is disabled.
            case StageType.Stage4:
                TreeAnimator.enabled = false;
                break;

            case StageType.Stage6:
                Collider2D.enabled = false;
                break;
        }
    }
    public void OnSeedDrop()
    {
        TreeImage.SetActive(true);
        TreeAnimator.enabled = true;

        foreach (var tree in TreeEarth)
        {
            tree.SetActive(true);
        }
        TreeEarthHolder.StartDisolve();
        EarthHolder.StartDisolve();
        UpdateProgress();
    }
    public void Throw() => StartCoroutine(_Throw());
    /// <summary>
    /// The shovel dropzone is inactive for one second after each dig, and the dig removes the
    /// TreeEarth piece for the current round.
    /// </summary>
    public void Dig()
    {
        StartCoroutine(DisableShovelDropzone());
        TreeEarth[_currentEarthIndex].SetActive(false);
    }
    private IEnumerator DisableShovelDropzone()
    {
        ShovelDropzone.gameObject.SetActive(false);
        yield return new WaitForSeconds(1);
        ShovelDropzone.gameObject.SetActive(true);
    }
    private IEnumerator _Throw()
    {
        DigShovel.SetActive(true);
        yield return new WaitForSeconds(3);
        Singleton<GameManager>.Instance.PlayFarmSound("MagicShort", 3);
        DigShovel.SetActive(false);

        Earth[_currentEarthIndex].SetActive(true);
        Transform particle = Instantiate(Particles, EarthHolder.transform.position, Quaternion.identity);
        Destroy(particle.gameObject, 1);

        // After the third throw the index is 3 and the shovel's End is called, so TreeEarth and
        // Earth need at least three entries.
        _currentEarthIndex++;
        yield return 0;

        UpdateProgress();
        GroundDropzone.SetActiveDragItem(true);

        if (_currentEarthIndex >= 3)
        {
            GroundDropzone.DragItem.GetComponent<Shovel>().End();
        }
    }
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("Water"))
        {
            // The animator only starts when it is disabled or its object is inactive, so repeat
            // contacts during growth only resume its speed. Starting the tree also triggers and
            // unpauses the fertilizer animator.
            if (!TreeAnimator.enabled || !TreeAnimator.gameObject.activeSelf)
            {
                Singleton<GameManager>.Instance.PlayFarmSound("TreeGrowing");
                TreeAnimator.enabled = true;
                TreeAnimator.SetTrigger("IsStart");
                FertilizerAnimator.SetTrigger("IsStart");
                FertilizerAnimator.speed = 1;
                // The default isDisable turns the tree animator off when it finishes, while the
                // fertilizer animator is left on at speed 1.
                StartCoroutine(CheckAnimationDone(UpdateProgress, TreeAnimator));
            }
            TreeAnimator.speed = 1;
        }
        else if (other.gameObject.CompareTag("Fertilizer"))
        {
            if (!FertilizerAnimator.enabled || !FertilizerAnimator.gameObject.activeSelf)
            {
                FertilizerAnimator.gameObject.SetActive(true);
                FertilizerAnimator.enabled = true;
                FertilizerAnimator.SetTrigger("IsStart");
                StartCoroutine(CheckAnimationDone(UpdateProgress, FertilizerAnimator, false));
            }
            FertilizerAnimator.speed = 1;
        }
    }
    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("Water"))
        {
            TreeAnimator.speed = 0;
        }
        else if (other.gameObject.CompareTag("Fertilizer") || other.gameObject.CompareTag("FertilizerOff"))
        {
            FertilizerAnimator.speed = 0;
        }
    }
    private IEnumerator CheckAnimationDone(System.Action action, Animator animator, bool isDisable = true)
    {
        // Polls about once a frame, starting a new copy of itself until layer 0 is in a state
        // tagged Finish, and then runs the action.
        yield return new WaitForSeconds(Time.deltaTime);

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
