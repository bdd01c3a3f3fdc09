/*
 * Wraps one line of text for the immediate-mode GUI, keeping its content, its style and a
 * rectangle sized when the content is defined, and draws it as either a label or an editable text
 * field. initialize must run before defineContent, which both constructors ensure, and draw sets
 * the rectangle's position again on each call.
 */
using UnityEngine;

[System.Serializable]
public class RichTextLine  {
	private GUIContent content;
	private GUIStyle guiStyle;

	/** whether this line of text is editable on runtime or not */
	public bool editable;
	
	private Rect rectArea;
	private Vector2 pos;
	/// <summary>
	/// Share of the width shifted left when drawing: 0 keeps pos as the left edge, and 0.5 centres
	/// the line on pos.
	/// </summary>
	private float offXFactor;

	private bool ki;

    public RichTextLine()
    {
		if (!ki) {
			ki = true;
		}

		initialize();
    }
	public RichTextLine(Font fnt, string text, TextAnchor align, Color clr, int lineWidth, bool editable, float xfactor)
	{
		if (!ki) {
			ki = true;
		}

		initialize();
		defineContent(fnt, text, align, clr, lineWidth, editable, xfactor);
	}

	public virtual int getTextHeight() {
		return (int) rectArea.height;
	}
	
	public virtual int getTextWidth() {
		var newSize = guiStyle.CalcSize(content);
		// Returns the smaller of the box width and the unwrapped text width.
		return rectArea.width <= newSize.x ? (int) rectArea.width : (int) newSize.x;
	}
	
	public virtual void changeColor (Color color) {
		guiStyle.normal.textColor = color;
	}

	public virtual void initialize () {
		content = new GUIContent();
		guiStyle = new GUIStyle();
		rectArea = new Rect(0, 0, 0,0);
	}

	public virtual void defineContent (Font fnt, string text, TextAnchor align, Color clr, int lineWidth, bool editable, float xfactor) {
		content.text = text;
		guiStyle.alignment = align;
		guiStyle.normal.textColor = clr;
		guiStyle.wordWrap = true;
		guiStyle.font = fnt;
		offXFactor = xfactor;
		this.editable = editable;

		// Height is the wrapped height at lineWidth plus 3 pixels.
		rectArea = new Rect(0, 0, lineWidth, guiStyle.CalcHeight(content, lineWidth) + 3);
	}
	
	public virtual string getText() {
		return content.text;
	}
	
	public virtual void setPos (float posx, float posy) {
		pos.x = posx;
		pos.y = posy;
	}
	
	public virtual void setPos (Vector2 pos) {
		this.pos = pos;
	}
	
	public virtual void changeWidth (float width) {
		rectArea.width = width;
	}
	public virtual void draw (Vector2 drawOffset) {
		// E.g. pos.x 100, offset 10, factor 0.5 and width 200 give x = 10.
		rectArea.x = pos.x + drawOffset.x - offXFactor * rectArea.width;
		rectArea.y = pos.y + drawOffset.y;
		
		// Editable lines write the field's returned text back into content, so edits persist
		// across frames.
		if (editable)
			content.text = GUI.TextField(rectArea, content.text, guiStyle);
		else GUI.Label(rectArea, content, guiStyle);
	}
}
