/*
 * Clicking spawns the death particles here, at the particle prefab's depth, and removes them after
 * one second. It then destroys or hides this object; without DeathParticles the click does
 * nothing.
 */
using UnityEngine;

public class Enemy : MonoBehaviour
{
	public Transform DeathParticles;
	public bool IsDestroyOnClick;

	public void OnClick()
	{
		if (DeathParticles)
		{
			var position = this.transform.position;
			position.z = DeathParticles.transform.position.z;
			
			var particles = Instantiate(DeathParticles, position, Quaternion.identity);
			Destroy(particles.gameObject, 1f);
			
			if (IsDestroyOnClick)
			{
				Destroy(gameObject);
			}
			else
			{
				gameObject.SetActive(false);
			}
		}
	}
}
