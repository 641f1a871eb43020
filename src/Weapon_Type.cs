using UnityEngine;

[System.Serializable]
public class Weapon_Type
{
    /// <summary>
    /// Serialized as its integer value, so reordering or inserting members changes what saved data
    /// means. Melee is 0 and the others count up from it.
    /// </summary>
    public enum Type
    {
        Melee = 0,
        Pistol,
        AK47,
        UMP45,
        M4A1,
        Shotgun,
        Missile,
        Grenade,
    }
}
