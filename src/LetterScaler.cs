/*
 * Scales a letter to fit its grid cell, so a 100x120 cell over a 200x200 default gives 0.5, 0.6;
 * the first instance's grid lookup is cached statically for all instances.
 */
using UnityEngine;
using UnityEngine.UI;

public class LetterScaler : MonoBehaviour
{
    private static GridLayoutGroup _grid;

    public float DefaultWidth, DefaultHeight;

    protected void Start()
    {
        _grid = _grid ?? transform.parent.parent.GetComponent<GridLayoutGroup>()
                ?? transform.parent.parent.parent.GetComponent<GridLayoutGroup>();

        transform.localScale = new Vector3(_grid.cellSize.x / DefaultWidth, _grid.cellSize.y / DefaultHeight, 1f);
    }
}
