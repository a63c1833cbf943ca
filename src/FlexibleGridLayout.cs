/*
 * Recomputes the cell size before each horizontal and vertical layout pass, so that ColumnCount by
 * RowCount cells exactly fill the rect once padding and spacing are taken out. It also forces the
 * grid into fixed-column mode.
 */
using UnityEngine;
using UnityEngine.UI;

public class FlexibleGridLayout : GridLayoutGroup {
	//-----------------------------Fields+Properties-----------------------------
	public int ColumnCount;
	public int RowCount;

	//-----------------------------Methods-----------------------------
	public override void SetLayoutHorizontal() {
		this.UpdateCellSize();
		base.SetLayoutHorizontal();
	}

	public override void SetLayoutVertical() {
		this.UpdateCellSize();
		base.SetLayoutVertical();
	}

	private void UpdateCellSize() {
		// Worked example: width 400, horizontal padding 40, spacing 10 and 3 columns give (400 -
		// 40 - 20) / 3 = 113.3. Both counts must be at least 1, because they are divisors.
		float cellSizeX = (this.rectTransform.rect.size.x - this.padding.horizontal - (this.spacing.x * (this.ColumnCount - 1))) / this.ColumnCount;
		float cellSizeY = (this.rectTransform.rect.size.y - this.padding.vertical - (this.spacing.y * (this.RowCount - 1))) / this.RowCount;

		this.constraint = Constraint.FixedColumnCount;
		this.constraintCount = this.ColumnCount;
		this.cellSize = new Vector2(cellSizeX, cellSizeY);
	}
}
