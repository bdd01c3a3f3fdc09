/*
 * A popup grid of choices for one quickbar link, drawn on the nine-slice background it inherits.
 * showOptions fills the parallel lists currentOptions (buttons) and currentUssables (what each
 * button assigns), and chains the buttons' anchors into rows under the link. update sizes the
 * background around those buttons while the popup is active. On any left mouse press, update gives
 * the pressed button's Ussable to the link and then closes the popup. hideOptions destroys the
 * buttons and empties the lists, and showOptions calls it first so options from an earlier opening
 * never pile up.
 */
using UnityEngine;

//Quickbar slot
//	[5]
//	[4] [6]
//	[3] [7]
//	[2] [8]
//	[1] [9]
//	[0] [10][11][12]
public class QuickbarSelect : U9Grid
{
	/// <summary>
	/// Assigned in initialize, so getInstance returns null before that runs.
	/// </summary>
	public static QuickbarSelect self;
	public	Texture	backTexture;
	
	public	Texture	attackIcon;
	
	public	UUssableLink	action1Link;
	public	UUssableLink	action2Link;
	
	/// <summary>
	/// Shared attack choice created in initialize with attackIcon as its image; it is the only
	/// non-spell option offered to links that accept the main action.
	/// </summary>
	public static Ussable	attackReference;
	
	//
	// Options handling
	//
	private		UnityScript.Lang.Array	backgrounds;
	/// <summary>
	/// currentOptions and currentUssables stay index-aligned: the button at index i assigns the
	/// Ussable at index i.
	/// </summary>
	private		UnityScript.Lang.Array	currentOptions;
	private		UnityScript.Lang.Array	currentUssables;
	/// <summary>
	/// The link that opened the popup; it receives the chosen reference.
	/// </summary>
	private		UUssableLink	ussableLink;
	public		float			iconWidth;
	public		float			iconHeight;
	public		int				numIconColumns;
	//
	// Mono methods.
	//
	public	QuickbarSelect()
	{
		numIconColumns = 8;
		iconHeight = 40.0f;
		iconWidth = 40.0f;
		currentUssables = new UnityScript.Lang.Array();
		currentOptions = new UnityScript.Lang.Array();
		backgrounds = new UnityScript.Lang.Array();
	}
	
	public override void initialize()
	{
		base.initialize();
		self=this;		
		attackReference = new Ussable();
		attackReference.guiImage = ((Texture2D)(attackIcon));
		// Hidden until showOptions activates it.
		gameObject.active=false;
	}

	//
	// Get
	//
	public static QuickbarSelect getInstance()
	{
		return self;
	}
	
	public override void  update(Vector3 tPosition , Vector3 tScale )
	{
		base.update(tPosition, tScale);
		if(gameObject.active)
			if(currentOptions.length>0)
		{
			anchor.anchorX = 0.5f;
			anchor.anchorY = 0.5f;
			// Shifts the background left and up by half a corner plus half an icon, scaled, so it
			// frames the buttons.
			setGridOffset(tScale.x*(-cornerWidth - iconWidth)/2, tScale.y*(-cornerHeight - iconHeight)/2);
			// Example with 40-pixel icons and 8 columns and 10 options: iconsX is 8, so the width
			// is 320 plus cornerWidth. Rows are 1 + (10-1)/8 = 2, so the height is 80 plus
			// cornerHeight.
			int iconsX = currentOptions.length <= numIconColumns ? currentOptions.length : numIconColumns;
			gridWidth = (iconWidth*iconsX) + cornerWidth;
			gridHeight = (Mathf.FloorToInt((currentOptions.length-1)/numIconColumns) * iconHeight) + iconHeight + cornerHeight; 
		}
		// Any left press closes the popup, even one outside every button. The first button whose
		// rect holds the mouse picks the Ussable at its index.
		if(UGUIObject.mouseLDown)
		{
			for(int i = 0; i < currentOptions.length; i++) 
				if(((UButton)(currentOptions[i])).rectum.Contains(UGUIObject.mouse))
			{
				QuestSystem.firstQuickbar = true;
				ussableLink.setReference(((Ussable)(currentUssables[i])));
				break;
			}
			gameObject.active = false;
			hideOptions();
		}
	}

	/// <summary>
	/// For a main-action link the options are the attack plus learned spells, and items are
	/// skipped. For other links they are quickbar-allowed items, then learned spells.
	/// </summary>
	public	virtual	void	showOptions( UUssableLink ugui )
	{
		gameObject.active 	= true;
		hideOptions();
		ussableLink = ugui;
		Item[]  inventory = PlayerInventory.getInventory().bagSlots;
        Spell[] availableSpells = PlayerInventory.getInventory().spells;
		UButton 	btn = null;
		USprite 	background = null;
		
		if (ugui.acceptsMainAction)
		{
			btn 		= ((UButton)(createObject("Attack",typeof(UButton))));
			btn.idle.texture = attackIcon;
			btn.setEventHandler(this);
			btn.center.y = 1.0f;
			btn.anchor.anchoredTo = ugui;
			// The popup anchors to its first button, which anchors to the link.
			anchor.anchoredTo = btn;
			this.currentOptions.Push(btn);						
			this.currentUssables.Push(attackReference);			
		}
		if(!ugui.acceptsMainAction)
		for(var itemIndex = 0; itemIndex < inventory.Length; itemIndex++)
		{
			Item item = inventory[itemIndex];
			// Skips empty slots and items with no title or icon.
			if(item == null 
			|| item.title == null || item.title.Length == 0 
			|| item.guiImage == null)continue;
			if(item.allowInQuickbar)
			{
				btn 		= ((UButton)(createObject(item.title,typeof(UButton))));
				btn.idle.texture = item.guiImage;
				btn.setEventHandler(this);
				btn.center.x = 0.5f;
				btn.center.y = 0.5f;
				btn.anchor.anchorX = 0.5f;
				btn.anchor.anchorY = 0.5f;
				btn.offset.x = iconWidth;
				btn.offset.y = 0;
				// Each button sits one iconWidth right of the previous one, making a single row
				// until the re-anchoring below.
				if(currentOptions.length > 0)
					btn.anchor.anchoredTo = ((UGUIObject)(currentOptions[currentOptions.length - 1]));
				else
				{
					btn.anchor.anchoredTo = ugui;
					this.anchor.anchoredTo = btn;

				}
				this.backgrounds.Push(background);						
				this.currentOptions.Push(btn);						
				this.currentUssables.Push(item);						
			}
		}
		for(var spellIndex = 0; spellIndex < availableSpells.Length; spellIndex++)
		{
			Spell sp = availableSpells[spellIndex];
			if(sp.HasBeenLearned())
			{
				btn 		= ((UButton)(createObject(sp.title,typeof(UButton))));
				btn.idle.texture = sp.guiImage;
				btn.center.x = 0.5f;
				btn.center.y = 0.5f;
				btn.anchor.anchorX = 0.5f;
				btn.anchor.anchorY = 0.5f;
				btn.offset.x = iconWidth;
				btn.offset.y = 0;
				if(currentOptions.length > 0)
					btn.anchor.anchoredTo = ((UGUIObject)(currentOptions[currentOptions.length - 1]));
				else
				{
					btn.anchor.anchoredTo = ugui;
					this.anchor.anchoredTo = btn;					
				}
				btn.setEventHandler(this);
				this.currentOptions.Push(btn);						
				this.currentUssables.Push(sp);
			}
		}
		//re anchor all for multiple rows
		for(var k = numIconColumns; k < currentOptions.length; k+= numIconColumns)
		{
			((UButton)(currentOptions[k])).anchor.anchoredTo = ((UGUIObject)(currentOptions[k-(numIconColumns)])); //replaces base anchoring for this specific ones
			((UButton)(currentOptions[k])).center.x = 0.5f;
			((UButton)(currentOptions[k])).center.y = 0.5f;
			((UButton)(currentOptions[k])).anchor.anchorX = 0.5f;
			((UButton)(currentOptions[k])).anchor.anchorY = 0.5f;
			((UButton)(currentOptions[k])).offset.x = 0;
			((UButton)(currentOptions[k])).offset.y = iconHeight;
		}
		// With no options nothing is positioned, but the popup stays active until the next left
		// press.
		if(currentOptions.length == 0)
			return;
		((UButton)(currentOptions[0])).offset.y = -iconHeight*(1 + Mathf.FloorToInt(currentOptions.length/numIconColumns));
		// When the link is on the right half of the screen, the grid shifts left by one full row
		// width. For example, 5 options at 40 pixels gives -200.
		if(ugui.rectum.x > (Screen.width/2))
			((UButton)(currentOptions[0])).offset.x = -iconWidth*(currentOptions.length <= numIconColumns ? currentOptions.length : numIconColumns);
		if(btn)
			btn.setEventHandler(this);
	}
	
	/// <summary>
	/// Selection is detected in update from the mouse position, not through this handler.
	/// </summary>
	public override void OnClick(UGUIObject uobj )
	{
			
	}

	//
	// Destroy those related options.
	//
	public	virtual	void	hideOptions()
	{
		// Destroys the buttons before clearing, so no button is left on screen once the lists are
		// empty.
		for(int i = 0; i < this.currentOptions.length; i++)
			((UButton)(currentOptions[i])).destroy();
		currentOptions.clear();
		currentUssables.clear();
		backgrounds.clear();
	}
	//
	//EndState
}
