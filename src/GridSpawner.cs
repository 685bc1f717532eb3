using UnityEngine;

public class GridSpawner : MonoBehaviour
{
	public bool update = false;
	public Transform spawnTransform;
	public float minSpacing;
	public float spacing;
	public int numColumns;

	void Start()
	{
		Generate();
	}

	void Update()
	{
		if (update)
		{
			Generate();
			update = false;
		}
	}

	private void Generate()
	{
		foreach (Transform child in transform)
		{
			Destroy(child.gameObject);
		}

		// Grid spans spacing*numColumns; e.g. spacing 1, 10 columns gives radius 5 centred at
		// (5,5), so only cells inside the inscribed circle spawn.
		float radius = (spacing * numColumns) * .5f;
		Vector3 center = new Vector3(radius, radius, 0f);

		// loop through all positions of the grid and spawn a randomly offset object at each one inside the circle
		if (spawnTransform != null)
		{
			for (int i = 0; i < numColumns; i++)
			{
				for (int j = 0; j < numColumns; j++)
				{
					Vector3 position = new Vector3(i * spacing, j * spacing, 0f);

					// check if this position is within the circle
					if (Vector3.Distance(position, center) <= radius)
					{
						// Jitter lies in ±(spacing-minSpacing)/2 per axis, so neighbours stay at
						// least minSpacing apart; e.g. spacing 1, minSpacing 0.6 gives ±0.2.
						float randomOffsetX = ((Random.value * 2f) - 1f) * (spacing - minSpacing) * .5f;
						float randomOffsetY = ((Random.value * 2f) - 1f) * (spacing - minSpacing) * .5f;

						Vector3 randomPosition = new Vector3(randomOffsetX, randomOffsetY, 0.0f);
						var spawn = Instantiate(spawnTransform, position + randomPosition, Quaternion.identity);
						spawn.parent = transform;
					}
				}
			}
		}
	}

	void OnGUI()
	{
		// show the numbers for the different values
		GUI.Label(new Rect(10f, 10f, 100f, 20f), "minSpacing: " + minSpacing);
		GUI.Label(new Rect(10f, 30f, 100f, 20f), "spacing: " + spacing);
		GUI.Label(new Rect(10f, 50f, 100f, 20f), "numColumns: " + numColumns);
	}
}
