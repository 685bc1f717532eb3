/*
 * Once activated, the hand-held smoker drives bees off when it touches them. Each listed bee
 * tagged "Bee" is handled at most once: it is flipped, stopped and sent back to its stored
 * position. The smoke is then reset and dissolved again, and scene progress advances.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HandSmoker : MonoBehaviour
{	
	public BaseSceneManager SceneManager;
	public List<Reset> Bees;
	public Disolve Smoke;
	private List<Reset> _bees;
	private bool _isActive;

	private void Awake()
	{
		// _bees is the same list object as Bees, so the removals below also shrink Bees.
		_bees = Bees;
	}

	public void Activate()
	{
		_isActive = true;
	}

	public void Deactivate()
	{
		_isActive = false;
	}

	private void OnTriggerEnter2D(Collider2D collision)
    {
        if (!_isActive)
		{
			return;
		}

		if (collision.CompareTag("Bee")) {
			var bee = _bees.FirstOrDefault(x => x.gameObject == collision.gameObject);
			// Colliders that are not in the list, including bees already handled, are ignored.
			if (bee == null) {
				return;
			}
			Smoke.ResetToDefault();
			Singleton<GameManager>.Instance.PlayFarmSound("ActiveSmoke");
			bee.Transform.localScale = new Vector3(bee.Transform.localScale.x * -1, bee.Transform.localScale.y, bee.Transform.localScale.z);
			bee.GetComponent<Fly>().Stop();
			bee.GetComponent<Move>().StartMove(bee.Position);
			SceneManager.UpdateProgress();
			_bees.Remove(bee);
			Smoke.gameObject.SetActive(true);
			Smoke.StartDisolve();
		}
    }
	private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.CompareTag("Bee")) {
		}
    }
}
