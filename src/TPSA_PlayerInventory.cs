using UnityEngine;
using System.Collections.Generic;

public class TPSA_PlayerInventory : MonoBehaviour
{
	public bool Visible;
	public List<TPSA_InventoryItem> Items = new List<TPSA_InventoryItem>();

	public TPSA_InventoryItem GetInventoryItemByType(TPSA_Object.Type type, int id)
	{
		foreach (TPSA_InventoryItem item in Items)
		{
			if (item.Type == type && item.Id == id)
				return item;
		}
		return null;
	}

	public void AddWeapon(int id, string description, Texture texture, string name)
	{
		AddItem(name, id, TPSA_Object.Type.Weapon, description, 1, texture, false);
	}

	/// <summary>
	/// With stack, the quantity is added to an item of the same type and id when there is one.
	/// </summary>
	public void AddItem(string name, int id, TPSA_Object.Type type, string description, int quantity, Texture texture, bool stack)
	{
		TPSA_InventoryItem item = stack ? GetInventoryItemByType(type, id) : null;
		if (item != null)
		{
			item.Qtd += quantity;
			return;
		}
		item = new TPSA_InventoryItem();
		item.Name = name;
		item.Id = id;
		item.Type = type;
		item.Description = description;
		item.Qtd = quantity;
		item.Texture = texture;
		Items.Add(item);
	}

	/// <summary>
	/// Changes the quantity by qtd. An item at 0 stays listed, so the weapon controller's cached
	/// box item is the one that the next box stacks on.
	/// </summary>
	public void UseItem(string name, int id, TPSA_Object.Type type, int qtd = -1)
	{
		TPSA_InventoryItem item = GetInventoryItemByType(type, id);
		if (item != null)
			item.Qtd += qtd;
	}
}
