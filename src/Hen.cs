/*
 * A resettable hen that eats at most two dropped worms, reporting progress once per worm, and then
 * keeps its mouth shut. It also lays falling eggs on request. The mouth state drives the
 * Animator's IsOpenMouth flag, and the guide arrow appears only on the first opening while
 * IsFirstTime is set.
 */
using UnityEngine;

public class Hen : Reset
{
    public BaseSceneManager SceneManager;
    public GameObject EggPrefab;
    public Animator Animator;
    public Transform EggPosition;
    public Dropzone Dropzone;
    public GameObject Arrow;

    public bool IsFirstTime;
    /// <summary>
    /// Two worms fill a hen, and ResetToDefault sets the count back to zero.
    /// </summary>
    public bool CanOpen => _wormsCount < 2;
    private int _wormsCount;

    public override void ResetToDefault()
    {
        Arrow.gameObject.SetActive(false);
        _wormsCount = 0;
        base.ResetToDefault();
    }

    public void OnWormDrop()
    {
        // A full hen ignores the drop and only hides its arrow.
        if (!CanOpen)
        {
            Arrow.gameObject.SetActive(false);
            return;
        }
        _wormsCount++;
        Singleton<GameManager>.Instance.PlayFarmSound("HenEatWorm", 2);
        UpdateProgress();
        if (!CanOpen)
        {
            OpenMouse(false);
        }
    }

    public void UpdateProgress()
    {
        SceneManager.UpdateProgress();
        if (!CanOpen)
        {
            OpenMouse(false);
        }
    }

    public GameObject LayEgg(float speed)
    {
        Singleton<GameManager>.Instance.PlayFarmSound("HenCackle", 1);
        var position = EggPosition.position;
        // The egg is placed at EggPosition and parented to the hen.
        var egg = Instantiate(EggPrefab, position, Quaternion.identity, this.Transform);
        position.z = -1;
        var eggComponent = egg.GetComponent<Egg>();
        // Set right after spawning; Egg reads Speed on every fall step.
        eggComponent.Speed = speed;
        egg.SetActive(true);
        Animator.SetTrigger("IsLayEgg");
        return egg;
    }

    public void OpenMouse(bool isOpen)
    {
        // Opening is refused once the hen is full, but closing always goes through.
        if (isOpen && !CanOpen)
        {
            return;
        }
        // The flag is cleared on first use, so later openings hide the arrow.
        if (IsFirstTime && isOpen)
        {
            Arrow.gameObject.SetActive(true);
            IsFirstTime = false;
        }
        else
        {
            Arrow.gameObject.SetActive(false);
        }
        Animator.SetBool("IsOpenMouth", isOpen);
    }
}
