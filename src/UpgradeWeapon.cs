using UnityEngine;

/// <summary>
/// The gun tables and the live stats of each gun (one slot a gun), written by WeaponUpgrade and
/// read in a match.
/// </summary>
public class UpgradeWeapon : MonoBehaviour
{
    public GunNo[] gunInfo;

    public int[] damageUp = new int[7];
    public int[] clipUp = new int[7];
    public int[] rangeUp = new int[7];
    public float[] reloadUp = new float[7];

    #region Singleton

    private static UpgradeWeapon _instance;

    public static UpgradeWeapon Instance { get { return _instance; } }

    private void Awake()
    {
        _instance = this;
    }

    #endregion
}
