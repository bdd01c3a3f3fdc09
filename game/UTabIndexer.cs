/// <summary>
/// Inventory strip: up to objectCount UScroll slots in objects are laid out in two rows, with
/// maxVisible columns shown from topIndex. While the GUI root has focus and the shop is closed,
/// update moves the cursor as the shop grid does, and Fire1 uses the selected item. It then scrolls
/// the window, toggles the arrows, places and highlights slots and shows the thumbnail.
/// currentSelectedItem exposes the hovered item while a popup is active.
/// </summary>
[System.Serializable]
[UnityEngine.ExecuteInEditMode()]
public class UTabIndexer : UGUIObject
{
	public USprite leftArrow;
	public USprite rightArrow;
	public UnityEngine.GameObject itemPrefab;
	public USprite thumbail;
	public UButton[] objects;
	public int objectCount;
	public int maxVisible;
	public int topIndex;
	public int currentIndex;
	public int vIndex;
	private bool released;
	[System.NonSerialized()]
	public static ItemBase currentSelectedItem;
	public UTabIndexer() : 
		base()
	{
		// Fixed capacity of 255 slots; objectCount says how many are in use.
		this.objects = new UButton[255];
		this.maxVisible = 4;
		this.released = true;
	}
	public virtual  UButton getObject(int index)
	{
		return this.objects[index];
	}
	public virtual  void setObject(int index, UButton obj)
	{
		this.objects[index] = obj;
	}
	public override  void initialize()
	{
		base.initialize();
	}
	public override  void update(UnityEngine.Vector3 tPosition, UnityEngine.Vector3 tScale)
	{
		base.update(tPosition, tScale);
		int move = 0;
		if (UGUI.root.hasFocus && UCommerce.Get().closed)
		{
			move = 0;
			if (UnityEngine.Input.GetAxis("Horizontal") < 0)
			{
				move = -1;
			}
			else
			{
				if (UnityEngine.Input.GetAxis("Horizontal") > 0)
				{
					move = 1;
				}
			}
			if (UnityEngine.Input.GetAxis("Vertical") < 0)
			{
				this.vIndex = 1;
			}
			else
			{
				if (UnityEngine.Input.GetAxis("Vertical") > 0)
				{
					this.vIndex = 0;
				}
			}
			if (!this.released && move == 0)
			{
				this.released = true;
			}
			if (!this.released)
			{
				move = 0;
			}
			if (this.released && move != 0)
			{
				this.released = false;
			}
			// Fire1 is ignored while a popup is up; Empty slots are not used.
			if (UnityEngine.Input.GetButtonDown("Fire1") && !UPopChoice.Get().popUpActive && this.currentIndex * 2 + this.vIndex >= 0)
			{
				UScroll itemGo = ((UScroll)(this.objects[this.currentIndex * 2 + this.vIndex]));
				if (itemGo != null && itemGo.itemRef.itemID != ItemEnum.Empty)
				{
					itemGo.itemRef.use();
				}
			}
		}
		// Uses the column from before this update's move is applied.
		if (this.objectCount > 0 && this.currentIndex * 2 + this.vIndex >= 0 && UPopChoice.Get().popUpActive)
		{
			UScroll itemGo = ((UScroll)(this.objects[this.currentIndex * 2 + this.vIndex]));
			if (itemGo != null)
			{
				UTabIndexer.currentSelectedItem = itemGo.itemRef;
			}
			else
			{
				UTabIndexer.currentSelectedItem = null;
			}
		}
		else
		{
			UTabIndexer.currentSelectedItem = null;
		}
		this.currentIndex = this.currentIndex + move;
		if (this.currentIndex < 0)
		{
			this.currentIndex = 0;
		}
		// Same clamp as the shop: integer halves, with an odd count giving a last column that
		// holds only its top slot.
		if (this.currentIndex >= this.objectCount / 2)
		{
			this.currentIndex = (int)System.Math.Floor((double)(((float)(this.objectCount / 2))))-1;
			if ((this.objectCount & 1) > 0)
			{
				this.vIndex = 0;
				this.currentIndex = this.currentIndex + 1;
			}
		}
		// Scroll just enough to keep the cursor column inside the window of maxVisible columns.
		if (this.currentIndex < this.topIndex)
		{
			this.topIndex = this.currentIndex;
		}
		if (this.currentIndex >= this.topIndex + this.maxVisible)
		{
			this.topIndex = this.currentIndex - this.maxVisible + 1;
		}
		if (this.topIndex < 0)
		{
			this.topIndex = 0;
		}
		if (this.leftArrow != null)
		{
			this.leftArrow.gameObject.active = this.topIndex > 0;
		}
		if (this.rightArrow != null)
		{
			// (objectCount + 1) / 2 counts columns, including a half-filled last one.
			this.rightArrow.gameObject.active = this.topIndex + this.maxVisible < (this.objectCount + 1) / 2;
		}
		// Pulls the window back so it shows eight slots, two rows of the default maxVisible 4;
		// e.g. 10 objects at topIndex 3 leave 4 slots, so topIndex drops by 2 to 1.
		if (this.objectCount - this.topIndex * 2 < 8)
		{
			int moveLeft = (8 - (this.objectCount - this.topIndex * 2)) / 2;
			this.topIndex = this.topIndex - moveLeft;
		}
		this.thumbail.enabled = false;
		for (int i = 0; i < this.objectCount; i++)
		{
			UScroll itemGo;
			UScroll itemGoCast = ((UScroll)(this.objects[i]));
			itemGo = itemGoCast;
			// Highlight only the cursor slot, only with the shop closed, and never on an Empty
			// item.
			itemGo.hardHover = (i == this.currentIndex * 2 + this.vIndex && UCommerce.Get().closed) && !(itemGoCast.itemRef.itemID == ItemEnum.Empty);
			if (itemGo.hardHover && itemGo.itemRef.itemID != ItemEnum.Empty)
			{
				if (ScrollIconFactory.Instance.IsScrollLearned(itemGo.itemRef.itemID))
				{
					this.thumbail.setTexture(itemGo.itemRef.guiThumbail);
				}
				else
				{
					this.thumbail.setTexture(ScrollIconFactory.Instance.scrollUnknownIcon);
				}
				this.thumbail.enabled = true;
			}
			// Slots outside the topIndex window are deactivated.
			itemGo.gameObject.active = i >= this.topIndex * 2 && i < (this.topIndex + this.maxVisible) * 2;
			// Visible columns are placed relative to topIndex, 75 apart, e.g. topIndex 2 puts
			// column 3 at x 75; rows sit 62 apart.
			if (UnityEngine.Mathf.Floor(i / 2) > UnityEngine.Mathf.Abs(this.topIndex - 1))
			{
				UnityEngine.Vector3 shiftedPos = itemGo.transform.localPosition;
				shiftedPos.x = UnityEngine.Mathf.Floor(i / 2 - this.topIndex) * 75;
				itemGo.transform.localPosition = shiftedPos;
			}
			else
			{
				UnityEngine.Vector3 columnPos = itemGo.transform.localPosition;
				columnPos.x = UnityEngine.Mathf.Floor(i / 2) * 75;
				itemGo.transform.localPosition = columnPos;
			}
			UnityEngine.Vector3 rowPos = itemGo.transform.localPosition;
			rowPos.y = (i & 1) * 62;
			itemGo.transform.localPosition = rowPos;
		}
	}
	public override  void Main()
	{
	}
}
