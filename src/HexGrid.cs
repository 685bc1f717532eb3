/*
 * Builds a list of X by Y hexagon centres, row by row, with odd rows shifted half a cell to the
 * right. The positions are not offset by this transform, and Start builds a list it does not keep.
 */
using System.Collections.Generic;
using UnityEngine;

public class HexGrid : MonoBehaviour
{
	public Transform SpawnThis;
	public int X = 5;
	public int Y = 5;
	public float Radius = 0.5f;
	public bool UseAsInnerCircleRadius = true;
	public Vector3 BottomLeft;

	private float _offsetX;
	private float _offsetY;

	void Start()
	{
		GenerateGrid();
	}

	public List<Vector3> GenerateGrid()
	{
		// An inner radius is turned into the corner radius, so 0.5 becomes about 0.577, giving
		// offsetX 1.0 and offsetY about 0.866.
		float radius = UseAsInnerCircleRadius ? Radius / (Mathf.Sqrt(3) / 2) : Radius;

		_offsetX = radius * Mathf.Sqrt(3);
		_offsetY = radius * 1.5f;

		List<Vector3> grid = new List<Vector3>();

		for (int x = 0; x < X; x++)
		{
			for (int y = 0; y < Y; y++)
			{
				Vector2 offset = HexOffset(x, y);

				Vector3 position = new Vector3(offset.x, offset.y, 0);

				// Half of BottomLeft is added to every centre.
				position.x += BottomLeft.x / 2f;
				position.y += BottomLeft.y / 2f;

				grid.Add(position);
			}
		}

		return grid;
	}

	private void OnDrawGizmosSelected()
	{
		float radius = UseAsInnerCircleRadius ? Radius / (Mathf.Sqrt(3) / 2) : Radius;
		Gizmos.color = new Color(0, 1, 0, 0.5f);
		Gizmos.DrawSphere(transform.position, radius);
	}

	Vector2 HexOffset(int x, int y)
	{
		Vector2 offset = Vector2.zero;

		// Because the spacing fields are set in GenerateGrid, HexOffset depends on that method
		// having run.
		if (y % 2 == 0)
		{
			offset.x = x * _offsetX;
			offset.y = y * _offsetY;
		}
		else
		{
			offset.x = (x + 0.5f) * _offsetX;
			offset.y = y * _offsetY;
		}

		return offset;
	}
}
