/// <summary>
/// Drives the shop panel. SetStock turns a merchant's item GameObjects into a stock list, and
/// RefreshStock rebuilds one UScroll slot per item in a two-row grid. Each update slides the panel,
/// moves a cursor over the slots and refreshes cost and thumbnail; Space buys and X closes. The
/// slot index is cursorIndex * 2 + vIndex, so slots fill each column top then bottom. BuyItem
/// charges the player's gold and gives the item to the inventory, or flags an insufficient-gold
/// popup for the next update.
/// </summary>
[System.Serializable]
[UnityEngine.ExecuteInEditMode()]
public class UCommerce : UGUIObject
{
	public bool closed;
	[System.NonSerialized()]
	public static UCommerce @ref;
	public USprite itemsAnchoredTo;
	public UnityEngine.GameObject itemSlotPrefab;
	public UnityEngine.Texture2D itemBorder;
	/// <summary>
	/// Holds the ItemBase entries pushed by SetStock; its length drives the slot count and the
	/// cursor limits.
	/// </summary>
	private UnityScript.Lang.Array stock;
	private int cursorIndex;
	private UScroll[] items;
	public int vIndex;
	/// <summary>
	/// Latch for horizontal input: a held stick moves the cursor one step and must return to
	/// neutral before it can move again.
	/// </summary>
	private bool released;
	private Commerce currentMerchant;
	public ULabel costLabel;
	public USprite itemThumb;
	public USprite buyButton;
	public int oldIndex;
	public int oldVIndex;
	/// <summary>
	/// Set by BuyItem when gold is short, so the popup is shown by the following update rather than
	/// during the purchase.
	/// </summary>
	private bool messageOnNextUpdate;
	private bool stockDirty;
	public UCommerce() : 
		base()
	{
		this.closed = true;
		this.released = true;
		this.oldIndex = -1;
		this.oldVIndex = -1;
	}
	public static UCommerce Get()
	{
		return @ref;
	}
	public override  void initialize()
	{
		base.initialize();
		@ref = this;
		this.stock = new UnityScript.Lang.Array();
		this.items = new UScroll[0];
	}
	public virtual  void SetStock(UnityEngine.GameObject[] newStock, Commerce fromMerchant)
	{
		this.currentMerchant = fromMerchant;
		// The previous stock is discarded; each new GameObject must carry a WorldItem component,
		// whose item is taken.
		this.stock.Clear();
		for (int i = 0; i < UnityScript.Lang.Extensions.get_length(newStock); i++)
		{
			this.stock.Push(((WorldItem)(newStock[i].GetComponent(typeof(WorldItem)))).item);
		}
		this.RefreshStock();
	}
	public virtual  void RefreshStock()
	{
		// Old slots are destroyed before the array is replaced, so only the current stock has
		// slots.
		for (int i = 0; i < UnityScript.Lang.Extensions.get_length(this.items); i++)
		{
			this.items[i].destroy();
		}
		this.items = new UScroll[this.@stock.length];
		this.stockDirty = true;
		for (int i = 0; i < this.@stock.length; i++)
		{
			object slot = this.@stock[i];
			if (!(slot is ItemBase))
			{
				slot = Boo.Lang.Runtime.RuntimeServices.Coerce(slot, typeof(ItemBase));
			}
			ItemBase currSlot = ((ItemBase)(slot));
			UnityEngine.GameObject scroll = ((UnityEngine.GameObject)(UnityEngine.Object.Instantiate(this.itemSlotPrefab, UnityEngine.Vector3.zero, UnityEngine.Quaternion.identity)));
			UScroll itemGo = ((UScroll)(scroll.GetComponent(typeof(UScroll))));
			base.addChild(itemGo);
			// Integer division places items two per column: column i / 2 steps 80 from x 25, and
			// row i & 1 steps 80 from y 85; e.g. i = 3 gives (105, 165).
			itemGo.offset = new UnityEngine.Vector2(25 + UnityEngine.Mathf.Floor(i / 2) * 80, 85 + (i & 1) * 80);
			itemGo.anchor.anchoredTo = this.itemsAnchoredTo;
			itemGo.itemRef = currSlot;
			itemGo.idle.texture = ScrollIconFactory.Instance.GetGuiIcon(currSlot.itemID);
			itemGo.hover.texture = ScrollIconFactory.Instance.GetGuiIcon(currSlot.itemID);
			itemGo.hoverLight.texture = this.itemBorder;
			this.items[i] = itemGo;
		}
	}
	public override  void update(UnityEngine.Vector3 tPosition, UnityEngine.Vector3 tScale)
	{
		base.update(tPosition, tScale);
		// Hidden first and re-enabled only at the end, so the thumbnail stays hidden in edit mode
		// or while closed, when the early return skips that step.
		this.itemThumb.enabled = false;
		// Eases 20% of the remaining distance per update: closed heads to -333, open heads to 0;
		// from 0, one closed update gives -66.6.
		if (this.closed && this.offset.y > -333)
		{
			this.offset.y = this.offset.y + (-333 - this.offset.y) * 0.2f;
		}
		else
		{
			if (!this.closed && this.offset.y < 0)
			{
				this.offset.y = this.offset.y - this.offset.y * 0.2f;
			}
		}
		if (this.messageOnNextUpdate)
		{
			this.messageOnNextUpdate = false;
			UPopChoice.Get().Show(Commerce.Get().insufficientGoldMessage, new DelegateCallable(this.Done), true);
		}
		if (!(UnityEngine.Application.isPlaying) || this.closed)
		{
			return;
		}
		int move = 0;
		if (!UCommerce.Get().closed)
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
		}
		this.cursorIndex = this.cursorIndex + move;
		// Clamp to the last column using integer halves. With 5 items, any cursorIndex of 2 or
		// more becomes 1, then the odd count bumps it to 2 with vIndex 0, the lone top slot 4.
		// With no items it ends at -1, which only the empty branch below sees.
		if (this.cursorIndex < 0)
		{
			this.cursorIndex = 0;
		}
		if (this.cursorIndex >= this.@stock.length / 2)
		{
			this.cursorIndex = (int)System.Math.Floor((double)(((float)(this.@stock.length / 2))))-1;
			if ((this.@stock.length & 1) > 0)
			{
				this.vIndex = 0;
				this.cursorIndex = this.cursorIndex + 1;
			}
		}
		for (int i = 0; i < UnityScript.Lang.Extensions.get_length(this.items); i++)
		{
			this.items[i].hardHover = (this.cursorIndex * 2 + this.vIndex == i);
		}
		if (UnityScript.Lang.Extensions.get_length(this.items) > 0)
		{
			// Cost, thumbnail and button colour are refreshed only when the selection changes, not
			// every update, or when the stock is rebuilt.
			if (this.cursorIndex != this.oldIndex || this.vIndex != this.oldVIndex || this.stockDirty)
			{
				this.stockDirty = false;
				this.costLabel.setText(Boo.Lang.Runtime.RuntimeServices.op_Addition(string.Empty, this.items[this.cursorIndex * 2 + this.vIndex].itemRef.itemCost));
				if (ScrollIconFactory.Instance.IsScrollLearned(this.items[this.cursorIndex * 2 + this.vIndex].itemRef.itemID))
				{
					this.itemThumb.setTexture(this.items[this.cursorIndex * 2 + this.vIndex].itemRef.guiThumbail);
				}
				else
				{
					this.itemThumb.setTexture(ScrollIconFactory.Instance.scrollUnknownIcon);
				}
				// Full white marks the buy button usable; the empty branch greys it.
				this.buyButton.color = new UnityEngine.Color(1, 1, 1, 1);
			}
		}
		else
		{
			if (this.cursorIndex != this.oldIndex || this.vIndex != this.oldVIndex || this.stockDirty)
			{
				this.stockDirty = false;
				this.buyButton.color = new UnityEngine.Color(0.5f, 0.5f, 0.5f, 1);
				this.costLabel.setText(" ");
				this.itemThumb.setTexture(ScrollIconFactory.Instance.scrollUnknownIcon);
			}
		}
		// Space and X are ignored while the popup is enabled, since the popup reads those keys
		// itself.
		if (!(UPopChoice.Get().enabled))
		{
			if (UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.Space) && this.@stock.length > 0)
			{
				this.BuyItem();
			}
			if (UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.X))
			{
				this.Open(false);
				Commerce.Get().SetCommerceOpened(false);
			}
		}
		this.oldIndex = this.cursorIndex;
		this.oldVIndex = this.vIndex;
		this.itemThumb.enabled = true;
	}
	public virtual  void BuyItem()
	{
		UnityEngine.GameObject p = PlayerController.getPlayer();
		PlayerController ctrl = ((PlayerController)(p.GetComponent(typeof(PlayerController))));
		Player state = ctrl.components;
		int currentSlot = (this.cursorIndex * 2 + this.vIndex);
		// Strict comparison: gold equal to the cost is enough to buy.
		if (state.gold < this.items[currentSlot].itemRef.itemCost)
		{
			AudioManager.Get().playSound3D(PlayerController.getPlayer(), this.currentMerchant.notMoneySound);
			AudioManager.Get().playSound3D(PlayerController.getPlayer(), ((!PlayerController.GetPlayerRef().IsFinn()) ? this.currentMerchant.Jake_voiceNotMoney : this.currentMerchant.Finn_voiceNotMoney));
			this.messageOnNextUpdate = true;
		}
		else
		{
			AudioManager.Get().playSound3D(PlayerController.getPlayer(), this.currentMerchant.soundOnAction);
			AudioManager.Get().playSound3D(PlayerController.getPlayer(), ((!PlayerController.GetPlayerRef().IsFinn()) ? this.currentMerchant.Jake_voiceOnAction : this.currentMerchant.Finn_voiceOnAction));
			state.gold = state.gold - this.items[currentSlot].itemRef.itemCost;
			PlayerInventory.getInventory().GiveItem(this.items[currentSlot].itemRef);
			this.currentMerchant.RemoveItemFromStock(currentSlot);
			AchievementController.GetInstance().TriggerDoWant();
		}
	}
	/// <summary>
	/// Callback passed to the insufficient-gold popup; it only logs.
	/// </summary>
	public virtual  void Done()
	{
		UnityEngine.Debug.Log("Cerro");
	}
	/// <summary>
	/// Opening resets the cursor to the first slot; both paths toggle UChest in step with this
	/// panel, and GUI focus is held only while open.
	/// </summary>
	public virtual  void Open(bool open)
	{
		if (open)
		{
			this.vIndex = 0;
			this.cursorIndex = 0;
			UChest.GetChest().Open(true);
		}
		else
		{
			UChest.GetChest().Open(false);
			Commerce.Get().SetCommerceOpened(false);
		}
		this.closed = !open;
		UGUI.root.hasFocus = open;
	}
	public override  void Main()
	{
	}
}
