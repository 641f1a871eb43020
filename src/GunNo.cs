using System;

/// <summary>
/// One gun's upgrade table; each array holds one entry a level.
/// </summary>
[Serializable]
public class GunNo
{
    public string Name;
    public int[] damage;
    public int[] clip;
    public int[] range;
    public int[] price;
    public float[] reload;
}
