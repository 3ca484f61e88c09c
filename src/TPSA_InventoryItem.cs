using UnityEngine;

/// <summary>
/// One stack of the player's inventory: a weapon, the bullet boxes of a weapon id, or bandages.
/// </summary>
public class TPSA_InventoryItem
{
	public string Name;
	public int Id;
	public TPSA_Object.Type Type;
	public string Description;
	public int Qtd;
	public Texture Texture;
}
