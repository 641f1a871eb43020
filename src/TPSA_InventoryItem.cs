using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One inventory slot; added to each slot object by TPSA_PlayerInventory.
/// </summary>
public class TPSA_InventoryItem : MonoBehaviour
{
	public string Name;
	public string Desciption;
	public TPSA_Object.Type Type;
	public int Id;
	public int Qtd;
	public Texture InventoryImage;
	public bool Empty;
	public bool Locked;
	public bool Active;
	public bool isMoving;
	public int Position;
	public GameObject SlotItem;
	public RawImage SlotImage;
	public RawImage InventoryImageObj;
	public Text ItemQtd;
	public TPSA_PlayerInventory Inventory;
	public int x;
	public int y;
}
