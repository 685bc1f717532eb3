/*
 * Controls one hole in the carrot scene: its mole, watered earth, carrot and seed dropzone. Mole
 * clicks and finished earth animations both report progress through UpdateProgress to the scene
 * manager. _isClick stops a click from counting twice while a hide animation plays. ResetToDefault
 * clears the flags and the watering state along with the base reset.
 */
using System.Collections;
using UnityEngine;

public class Hole : Reset
{
	public BaseSceneManager SceneManager;
	public GameObject Mole;
	public Scale ScaleScript;
	public Animator EarthAnimator;
	public GameObject Carrot;
	public GameObject SeedsDropzone;
	public GameObject Earth;
	public GameObject Particles;
	public Animator MoleAnimator;

	private bool _isParticlesShowed;
	private bool _isClick;
	
	public override void Awake()
	{
		base.Awake();
		
		Transform transformMole = Mole.transform;
		var position = transformMole.position;
		
		// Mole depth depends on the hole's local height: y below 0 gives z -0.65, y up to 0.258
		// gives -0.599, and anything higher gives -0.498.
		if (Transform.localPosition.y < 0)
		{
			position.z = -0.65f;
		}
		else if (Transform.localPosition.y <= 0.258f)
		{
			position.z = -0.599f;
		}
		else
		{
			position.z = -0.498f;
		}
		
		transformMole.position = position;
	}

	public override void ResetToDefault()
	{
		base.ResetToDefault();
		
		SeedsDropzone.gameObject.SetActive(false);
		EarthAnimator.enabled = false;
		_isParticlesShowed = false;
		_isClick = false;
	}

	public void UpdateProgress()
	{
		SceneManager.UpdateProgress();
	}

	public void ScaleDown()
	{
		ScaleScript.ScaleDown();
		SeedsDropzone.gameObject.SetActive(true);
	}

	public void ActivateCarrot()
	{
		Carrot.SetActive(true);
		SeedsDropzone.SetActive(false);
	}

	public void ShowParticles()
	{
		// Particles spawn once per reset; the instance is parented to the hole and destroyed after
		// one second.
		if (_isParticlesShowed)
		{
			return;
		}
		
		_isParticlesShowed = true;
		var obj = Instantiate(Particles, Transform.position, Quaternion.identity, Transform);
		Destroy(obj, 1f);
	}

	public void OnMoleClick()
	{
		if (_isClick) return;
		_isClick = true;
		StartCoroutine(_OnMoleClick());
	}

	public void HideMole()
	{
		StartCoroutine(_HideMole());
	}

	private IEnumerator _HideMole()
	{
		if (!Mole.gameObject.activeSelf)
		{
			yield break;
		}
		
		// Clicks are blocked during a timed retract, so a mole hidden by the timer earns no
		// progress.
		_isClick = true;

		Singleton<GameManager>.Instance.PlayFarmSound("MoleJoin");

		MoleAnimator.SetTrigger("IsHide");
		yield return new WaitForSeconds(0.25f);
		Mole.gameObject.SetActive(false);
		
		_isClick = false;
	}

	private IEnumerator _OnMoleClick()
	{
		Singleton<GameManager>.Instance.PlayFarmSound("MagicShort", 1);
		Singleton<GameManager>.Instance.PlaySoundWithDelay(SoundType.Farm, "KillMole", 1, 0.3f);
		
		MoleAnimator.SetTrigger("IsHide");
		yield return new WaitForSeconds(0.25f);
		Mole.gameObject.SetActive(false);
		UpdateProgress(); 

		_isClick = false;
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		if (other.gameObject.CompareTag("Water"))
		{
			// The earth animation starts on the first water contact; later contacts only resume
			// it, because leaving the water sets speed to 0.
			if (!EarthAnimator.enabled)
			{
				EarthAnimator.enabled = true;
				EarthAnimator.Play("Earth");
            			
				// Progress is reported once the animator reaches a state tagged Idle.
				StartCoroutine(CheckAnimationDone(UpdateProgress));
			}

			EarthAnimator.speed = 1f;
		}
	}

	private void OnTriggerExit2D(Collider2D other)
	{
		if (other.gameObject.CompareTag("Water"))
		{
			EarthAnimator.speed = 0f;
		}
	}

	private IEnumerator CheckAnimationDone(System.Action action)
	{
		if (EarthAnimator.GetCurrentAnimatorStateInfo(0).IsTag("Idle"))
		{
			action?.Invoke();
			yield break;
		}

		// Re-checks roughly once a frame by restarting itself.
		yield return new WaitForSeconds(Time.deltaTime);
		StartCoroutine(CheckAnimationDone(action));
	}
}
