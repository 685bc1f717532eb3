/*
 * Moves a character between fixed positions for the start, next-level, level-start and end phases,
 * handing the walk itself to a Move component. Move records the phase, sets the walking animation
 * and sound, and starts the walk. OnMoveDone uses the recorded phase to show the cloud or to
 * restore the saved defaults inherited from Reset. DropCoins emits coin particles and hides the
 * particle object again later.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
 
public class Character : Reset
{
    public float Speed = 10f;
    public Animator CharacterAnimator;
    public Move MoveScript;
    public GameObject Cloud;
    public Vector3 StartPosition;
    public Vector3 NextLevelPosition;
    public Vector3 StartLevelPosition;
    public Vector3 EndPosition;
    public Transform BasketPosition;
    public ParticleSystem CoinParticles;
 
    public string StartMoveSound;
    public string EndMoveSound;
 
    private CharacterMove MoveType;
 
    public void Move(CharacterMove moveType, float delay = 0)
    {
        // The character is activated first so it is visible and can run coroutines.
        if (!gameObject.activeInHierarchy) gameObject.SetActive(true);
        MoveType = moveType;
        // The walking animation is on for every phase except Start.
        CharacterAnimator.SetBool("IsWalk", moveType != CharacterMove.Start);
        // Fills the inherited Transform property in case Reset.Awake has not run yet.
        UpdateTransform();
        // The delay applies to the walk that this call starts.
        MoveScript.Delay = delay;
 
        switch (moveType)
        {
            case CharacterMove.Start: 
                // Start only snaps into place and starts no walk.
                Transform.position = StartPosition;
                break;
 
            case CharacterMove.NextLevel:
                Singleton<GameManager>.Instance.PlaySound(SoundType.Farm, StartMoveSound, 3);
                // NextLevel first snaps to NextLevelPosition and then walks on to
                // StartLevelPosition.
                Transform.position = NextLevelPosition;
                HideCloud();
                MoveScript.StartMove(StartLevelPosition);
                break;
 
            case CharacterMove.StartLevel:
                Singleton<GameManager>.Instance.PlaySound(SoundType.Farm, StartMoveSound, 3);
                // StartLevel walks from wherever the character is now.
                MoveScript.StartMove(StartLevelPosition);
                break;
 
            case CharacterMove.End:
                Singleton<GameManager>.Instance.PlaySound(SoundType.Farm, StartMoveSound, 3);
                HideCloud();
                MoveScript.StartMove(EndPosition);
                break;
        }
    }
 
    public void OnMoveDone()
    {
        CharacterAnimator.SetBool("IsWalk", false);
        Singleton<GameManager>.Instance.PlaySound(SoundType.Farm, EndMoveSound, 3);
 
        // A Start phase has no branch here, so only the animation and the sound change.
        switch (MoveType)
        {
            case CharacterMove.NextLevel:
                ShowCloud();
                break;
 
            case CharacterMove.StartLevel:
                ShowCloud();
                break;
 
            case CharacterMove.End:
                // Restores the saved transform; depending on Reset settings, this may also
                // deactivate the object.
                ResetToDefault();
                break;
        }
    }
 
    public void DropCoins(int count)
    {
        CoinParticles.gameObject.SetActive(true);
        CoinParticles.Emit(count);
        // The particle object is activated before the coins are emitted, and turned off again
        // after 2 seconds.
        StartCoroutine(DisableParticles());
    }
 
    IEnumerator DisableParticles()
    {
        // The particle object stays visible for a fixed 2 seconds after the last DropCoins call
        // that started this wait.
        yield return new WaitForSeconds(2f);
        CoinParticles.gameObject.SetActive(false);
    }
 
    public void ShowCloud()
    {
        Cloud.gameObject.SetActive(true);
    }
 
    public void HideCloud()
    {
        Cloud.gameObject.SetActive(false);
    }
}
