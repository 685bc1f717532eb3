/*
 * Fills this object with Count prefab copies, each placed on a different random cell from the
 * sibling HexGrid, after clearing the earlier copies. In the editor it draws a red box sized from
 * the two corner fields.
 */
using System.Collections.Generic;
using UnityEngine;

public class GardenGenerator : MonoBehaviour
{
	public Transform ValidityChecker;
	public GameObject Prefab;
	public int Count = 0;
	public int NumberOfColums;
	public int NumberOfRows;
	public float Spacing;
	public float MinSpacing;
	public Vector3 TopRightPosition;
	public Vector3 BottomLeftPosition;

	private HexGrid _hexGrid;

	private void Awake()
	{
		_hexGrid = GetComponent<HexGrid>();
	}
	
	public void Generate()
	{
		Clear();
		var grid = _hexGrid.GenerateGrid();

		for (int i = 0; i < Count; i++)
		{
			var index = Random.Range(0, grid.Count);
			var position = grid[index];

			// Removing the picked cell keeps later picks from reusing it, so Count must not exceed
			// the number of cells.
			grid.Remove(position);

			GameObject spawn = Instantiate(Prefab, position, Quaternion.identity, transform);
			spawn.SetActive(true);
		}
	}

	private void Clear()
	{
		foreach (Transform child in transform)
		{
			// Destroy is deferred to the end of the frame, so old children still exist while the
			// new copies are created.
			Destroy(child.gameObject);
		}
	}

	private void OnDrawGizmosSelected()
	{
		// The absolute x values are added, so corners at x -3 and 4 give a width of 7.
		var xWidth = Mathf.Abs(BottomLeftPosition.x) + Mathf.Abs(TopRightPosition.x);
		var yWidth = Mathf.Abs(BottomLeftPosition.y) + Mathf.Abs(TopRightPosition.y);
		
		Gizmos.color = new Color(1, 0, 0, 0.5f);
		Gizmos.DrawCube(this.transform.position, new Vector3(xWidth, yWidth));
	}
}
