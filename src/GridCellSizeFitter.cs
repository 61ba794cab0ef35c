/*
 * Sizes the cells of a GridLayoutGroup to the parent rect's width and/or height plus a margin,
 * both at runtime and in the editor, whenever the object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
[RequireComponent(typeof(GridLayoutGroup))]
public class GridCellSizeFitter : MonoBehaviour {

    public bool resizeX;
	public bool resizeY;

    public Vector2 margins;

	GridLayoutGroup grid;
	RectTransform parentRect;

	void Awake()
	{
		grid = GetComponent<GridLayoutGroup>();
		parentRect = transform.parent.GetComponent<RectTransform>();
	}

	void OnEnable()
	{
		ResizeCellSize();
	}

	Vector2 tempSize;
	public void ResizeCellSize()
	{
		tempSize = grid.cellSize;
		if(resizeX)
			tempSize.x = parentRect.rect.size.x + margins.x;
		if(resizeY)
			tempSize.y = parentRect.rect.size.y + margins.y;
		grid.cellSize = tempSize;
	}
}
