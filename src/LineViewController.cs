/*
 * Keeps the selected points in a list and, after every add or clear, copies the whole list into
 * the `LineRenderer`, so the drawn line always matches the list.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Draws the line through the letters selected so far.
/// </summary>
public class LineViewController : MonoBehaviour
{
	public LineRenderer lineRenderer;

	List<Vector3> linePositions = new List<Vector3>();

	public void Initialize()
	{
		ClearLinePositions();
	}

	public void AddLinePosition(Vector3 position)
	{
		linePositions.Add(position);
		UpdateLine();
	}

	public void ClearLinePositions()
	{
		linePositions.Clear();
		UpdateLine();
	}

	void UpdateLine()
	{
		lineRenderer.positionCount = linePositions.Count;

		for (int i = 0; i < linePositions.Count; i++)
		{
			lineRenderer.SetPosition(i, linePositions[i]);
		}
	}
}
