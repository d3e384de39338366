/*
 * Fits a grid's width inside its parent. When the grid's rect is wider than the parent, it scales
 * cell width and horizontal spacing by the width ratio. Otherwise it restores the values captured
 * in Start. Heights and vertical spacing are not changed.
 */
using UnityEngine;
using UnityEngine.UI;

public class GridScaler : MonoBehaviour
{
    [SerializeField] private GridLayoutGroup _grid;
    [SerializeField] private int _spacing;
    [SerializeField] private int _gridMaxCellSize;
    [SerializeField] private RectTransform _rectTransform;
    [SerializeField] private RectTransform _parentRect;
    private float _maxCellSize;
    private float _maxSpacingX;
    private float _maxSpacingY;
    private float _evaluatedParentWidth;

    void Start()
    {
        _maxCellSize = _grid.cellSize.x;
        _maxSpacingX = _grid.spacing.x;
        _maxSpacingY = _grid.spacing.y;
    }

    void Update()
    {
        // Skips the work until the parent width changes. The cached width starts at 0, so the
        // first frame with a non-zero width is evaluated.
        if(_evaluatedParentWidth == _parentRect.rect.width)
        {
            return;
        }

        if(_rectTransform.rect.width > _parentRect.rect.width)
        {
            // With a parent 800 wide and a grid 1000 wide, f is 0.8, so a 100 cell becomes 80 and
            // a spacing of 10 becomes 8.
            var f = _parentRect.rect.width / _rectTransform.rect.width;
            _grid.cellSize = new Vector2(_maxCellSize * f, _grid.cellSize.y);
            _grid.spacing = new Vector2(_maxSpacingX * f, _grid.spacing.y);
            _evaluatedParentWidth = _parentRect.rect.width;
        }
        else
        if(_rectTransform.rect.width <= _parentRect.rect.width)
        {
            _grid.cellSize = new Vector2(_maxCellSize, _grid.cellSize.y);
            _grid.spacing = new Vector2(_maxSpacingX, _grid.spacing.y);
            _evaluatedParentWidth = _parentRect.rect.width;
        }
    }
}
