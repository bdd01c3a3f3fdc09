/*
 * An attribute row that binds its labels and plus/minus buttons to fields as children are added,
 * choosing each field by a substring of the child's name.
 */
using System;
using UnityEngine;

// Attribute element.
public class UAttribute : UGUIObject
{
	public ULabel attTxt;
	public ULabel dmgTxt;
	public UButton btnMinus;
	public UButton btnPlus;

	public UAttribute()
	{
	}

	//Adding childs and asing by its name.
	public override void addChild( UGUIObject child )
	{
		base.addChild(child);
		// Names containing "Txt" are labels: "Dmg" selects dmgTxt, anything else attTxt. The "Txt"
		// test runs before the button tests.
		if(child.getName().Contains("Txt")){if(child.getName().Contains("Dmg")) dmgTxt = ((ULabel)(child)); else attTxt = ((ULabel)(child));}
		else if(child.getName().Contains("Minus")) btnMinus = ((UButton)(child));
		else if(child.getName().Contains("Plus")) btnPlus = ((UButton)(child));
	}
}
