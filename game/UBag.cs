/*
 * Builds a columns-by-rows grid of item slots in initialize. Slots are stored row-major and
 * anchored to one another, so only the first slot is placed relative to the bag.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class UBag : UGUIObject
{
	public		Texture2D					slotTexture;
	public		Texture2D					slotWithContentTexture;
	public 		int 						columns;
	public 		int 						rows;
	public 		float 						horizontalPadding;
	public 		float 						verticalPadding;
	public 		Vector2 					offsetPadding;
	public 	UUssableContainer[] slots;
	public UBag()
	{
		columns = 6;
		rows = 3;
	}
	
	// Initial setup.
	public override void initialize()
	{
		base.initialize();
		// Rebuilt on each initialize, sized from the current columns and rows.
		slots = new UUssableContainer[columns * rows];
		// The bag...
		for(int column = 0; column < columns; column++)
		{
			for(int row = 0; row < rows; row++)
			{
                UUssableContainer slot = ((UUssableContainer)(createObject("slot_" + column + "_" + row,typeof(UUssableContainer))));
                slot.tooltipAlign = ToolTipAlign.DownRight;
                slot.background.texture		= slotTexture;
                slot.backgroundWithContent.texture	= slotWithContentTexture;                
                slot.scaleContent = true;
                // Row-major index: with 6 columns, column 2 of row 1 is slot 8.
                slots[(column + (row * columns))] = slot;
                // Row-0 slots anchor to the right edge of their left neighbour plus
                // horizontalPadding. Later rows anchor below the slot above plus verticalPadding.
                // Both targets are built earlier because the outer loop walks columns and the
                // inner loop walks rows.
                if(!(column == 0) || !(row == 0))
				//Doing this
				//0 | 1 | 2
				//3 | 4 |
                if(row == 0)
				{
					slot.anchor.anchoredTo = slots[(column + (row * columns)) - 1];
					slot.anchor.anchorX = 1;
					slot.offset.x = horizontalPadding;
				}
				else
				{
					slot.anchor.anchoredTo = slots[(column + ((row - 1) * columns))];
					slot.anchor.anchorY = 1;
					slot.offset.y = verticalPadding;
				}
				else
				//0 |
				//1
				//2
				{
					// Only slot 0 anchors to the bag itself, at offsetPadding.
					slot.offset = offsetPadding;
					slot.anchor.anchoredTo = this;
				}
			}
		}        
	}
}
