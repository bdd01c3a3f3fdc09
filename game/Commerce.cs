/*
 * Runs a shopkeeper: Interacting plays an animation and shows a two-way popup whose callbacks
 * either open the UCommerce window with this stock or clear the opened flag. The last Commerce to
 * run Start is reachable through Get. Removing stock keeps a four-slot availables map in step with
 * the shrinking itemStock array.
 */
using System;
using Boo.Lang;
using UnityEngine;

[Serializable]
public class Commerce : Interactuable
{
	public string introMessage = "Need something from me?";
	public string insufficientGoldMessage = "No money for me? How about a poem for free?";
	public GameObject[] itemStock;
	private bool[] availables;
	private bool commerceOpened;
	private Animation anim;
	[NonSerialized]
	private static Commerce self;

	/// <summary>
	/// Wraps a C# delegate as a Boo ICallable so UPopChoice can invoke it; the arguments are
	/// ignored and null is returned.
	/// </summary>
	private class ActionCallable : ICallable
	{
		private readonly Action action;

		public ActionCallable(Action action)
		{
			this.action = action;
		}

		public object Call(object[] args)
		{
			action();
			return null;
		}
	}

	public static Commerce Get()
	{
		// Returns null once the stored instance or its GameObject has been destroyed.
		return (self == null || self.gameObject == null) ? null : self;
	}

	public override void Start()
	{
		base.Start();
		self = this;
		anim = (Animation)GetComponent(typeof(Animation));
		CapsuleCollider capsuleCollider = (CapsuleCollider)gameObject.AddComponent(typeof(CapsuleCollider));
		Vector3 center = capsuleCollider.center;
		center.y = 0.46f;
		capsuleCollider.center = center;
		availables = new bool[4];
		for (int i = 0; i < 4; i++)
		{
			availables[i] = true;
		}
		GameObject limited = PrefabSndSet.Get().GetProto(gameObject);
		if (limited)
		{
			Commerce commerce = (Commerce)limited.GetComponent(typeof(Commerce));
			if (commerce != null)
			{
				introMessage = commerce.introMessage;
				insufficientGoldMessage = commerce.insufficientGoldMessage;
			}
		}
	}

	public override void Update()
	{
		base.Update();
	}

	public virtual void SetStock(GameObject[] newStock)
	{
		itemStock = newStock;
	}

	public virtual void RemoveItemFromStock(int index)
	{
		// itemStock shrinks by one per call, and the removed stock index is then mapped to a slot
		// in availables.
		GameObject[] newStock = new GameObject[itemStock.Length - 1];
		int count = 0;
		for (int i = 0; i < itemStock.Length; i++)
		{
			if (index == i)
			{
				continue;
			}
			newStock[count] = itemStock[i];
			count++;
		}
		// Removing the last stock entry marks the highest still-available slot; otherwise the
		// first available slot at or after index is marked. Example: with all four open, removing
		// index 1 marks slot 1, and removing index 1 again marks slot 2.
		if (index == itemStock.Length - 1)
		{
			for (index = 3; !availables[index]; index--)
			{
			}
		}
		else
		{
			for (; !availables[index]; index++)
			{
			}
		}
		availables[index] = false;
		itemStock = newStock;
		UCommerce.Get().SetStock(newStock, this);
	}

	public virtual void ShowCommerce()
	{
		UCommerce.Get().Open(true);
		UCommerce.Get().SetStock(itemStock, this);
	}

	public override void Interacting()
	{
		// commerceOpened stays true until HideCommerce or SetCommerceOpened(false), so further
		// interactions are ignored in the meantime.
		if (!commerceOpened)
		{
			base.Interacting();
			commerceOpened = true;
			anim.CrossFade("Interact");
			UPopChoice.Get().Show(introMessage, new ActionCallable(ShowCommerce), new ActionCallable(HideCommerce));
		}
	}

	public virtual void HideCommerce()
	{
		SetCommerceOpened(opened: false);
	}

	public virtual bool[] GetAvailables()
	{
		return availables;
	}

	public virtual void RefreshAvailables(bool[] stock)
	{
		// Slots are checked from 3 down so each removal only shifts stock entries above the slots
		// still to be checked.
		for (int slot = 3; slot >= 0; slot--)
		{
			if (!stock[slot])
			{
				RemoveItemFromStock(slot);
			}
		}
	}

	public virtual void SetCommerceOpened(bool opened)
	{
		commerceOpened = opened;
	}
}
