/*
 * Lays out the active children of this RectTransform as a centred grid and re-lays them out
 * whenever the number of active children changes. Update counts the active children every frame
 * and compares that count with the one cached on the previous frame. Setting debugToggle clears
 * the cache so the next frame forces a relayout. UpdateLayout picks the rows and columns, then
 * sets each child's local position, using the first child's width plus spacing as the cell size on
 * both axes.
 */
using UnityEngine;
using System.Collections.Generic;

public class NicerGridLayoutGroup: MonoBehaviour
{
	public float spacing = 0f;
	public bool debugToggle = false;
	public int maxColumns = 3;

	/// <summary>
	/// -1 never equals a real count, so the first Update always lays out.
	/// </summary>
	int		lastChildCount = -1;

	void Start ()
	{
		UpdateLayout();
	}

	void Update ()
	{
		int activeChildCount = GetActiveChildren().Count;

		if (debugToggle)
		{
			debugToggle = false;
			lastChildCount = -1;
		}

		//if childs have changed
		if (activeChildCount != lastChildCount)
			UpdateLayout();

		lastChildCount = activeChildCount;
	}

	void UpdateLayout ()
	{
		RectTransform container = GetComponent<RectTransform>();
		List<Transform> children = GetActiveChildren();

		int		numObjects = children.Count;
		int		currentRow = 0;
		int		currentColumn = 0;
		int		rows = 0;
		int 	columns = 0;
		float	childWidth = numObjects > 0 ? container.GetChild(0).GetComponent<RectTransform>().sizeDelta.x : 0f;

		//calculate rows and columns
		rows = Mathf.RoundToInt(Mathf.Sqrt(numObjects));
		columns = rows;

		if (columns > maxColumns)
		{
			columns = maxColumns;
			rows = Mathf.CeilToInt(numObjects / maxColumns);
		}

		// Adds rows until columns times rows can hold every object.
		for (; columns * rows < numObjects; rows++) ;

		// Length of the row being filled; it is shorter than columns only when there are fewer
		// objects than columns.
		int rowLength = Mathf.Min(columns, numObjects);

		childWidth += spacing;

		//foreach child...
		for (int i = 0; i < numObjects; i++)
		{
			RectTransform c = children[i].GetComponent<RectTransform>();

			//if child is null or is not active, skip it
			if (c == null || !c.gameObject.activeSelf)
				continue;

			float width = rowLength * childWidth;
			float height = rows * childWidth;

			// Centres the row on the container: with rowLength 3 and cell 100 the width is 300, so
			// columns 0, 1 and 2 land at x = -100, 0 and 100.
			float x = -width / 2.0f + currentColumn * childWidth;
			x += childWidth / 2.0f;
			float y = -height / 2.0f + currentRow * childWidth;
			y += childWidth / 2.0f;

			// y is negated so that row 0 is at the top and later rows go downward.
			c.localPosition = new Vector3(x, -y, 0.0f);

			currentColumn++;
			if(currentColumn >= rowLength)
			{
				currentRow++;
				currentColumn = 0;
				//final rows can have less elements, make the last rows centered
				rowLength = Mathf.Min(columns, numObjects - (i + 1));
			}
		}
	}

	List<Transform> GetActiveChildren ()
	{
		List<Transform> children = new List<Transform>();
		RectTransform container = GetComponent<RectTransform>();
		int size = container.childCount;

		for (int i = 0; i < size; i++)
		{
			if (container.GetChild(i).gameObject.activeSelf)
				children.Add(container.GetChild(i));
		}

		return children;
	}
}
