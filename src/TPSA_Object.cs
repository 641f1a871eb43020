/// <summary>
/// Nests the Type enum that inventory items use: None, Item, Weapon.
/// </summary>
public class TPSA_Object
{
	public enum Type
	{
		None,
		Item,
		Weapon
	}
}
