/*
 * Sizes a GridLayoutGroup's cells so they split the rect into cols by rows. It can also grow the
 * rect along either axis to fit all children. UpdateSize repeats only that growth, after children
 * are added.
 */
using UnityEngine;
using UnityEngine.UI;

public class GridLayoutResize : MonoBehaviour
{
  public int rows = 1;

  public int cols = 1;

  public bool resizeWidthChildren;

  public bool vertical;

  public bool horizontal;

  private RectTransform rt;

  private GridLayoutGroup layout;

  private void Awake() {
    this.rt = GetComponent<RectTransform>();
    this.layout = GetComponent<GridLayoutGroup>();
    // A 600-wide rect with 3 cols gives 200-wide cells; cell size is set only here, never in
    // UpdateSize.
    this.layout.cellSize = new Vector2(this.rt.rect.width / this.cols, this.rt.rect.height / this.rows);
    if (this.resizeWidthChildren) {
      int childCount = this.transform.childCount;
      if (this.vertical) {
        // Grows to fit all children; 10 children in 4 cols gives 3 rows of height, a partial row
        // rounded up.
        this.rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, this.layout.cellSize.y * Mathf.CeilToInt((float)childCount / this.cols));
      }
      if (this.horizontal) {
        // Horizontal growth fills columns of rows cells each, rounding a partial column up.
        this.rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, this.layout.cellSize.x * Mathf.CeilToInt((float)childCount / this.rows));
      }
    }
  }

  public void UpdateSize() {
    // rt stays null until Awake has run, so calls made before then do nothing.
    if (this.rt == null) {
      return;
    }
    if (this.resizeWidthChildren) {
      int childCount = this.transform.childCount;
      if (this.vertical) {
        this.rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, this.layout.cellSize.y * Mathf.CeilToInt((float)childCount / this.cols));
      }
      if (this.horizontal) {
        this.rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, this.layout.cellSize.x * Mathf.CeilToInt((float)childCount / this.rows));
      }
    }
  }
}
