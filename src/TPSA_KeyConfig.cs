/*
 * Serializable record of a key id, a HasKey flag and a quantity.
 */
using System;

[Serializable]
public class TPSA_KeyConfig
{
	public int KeyId;
	public bool HasKey;
	public int Quantity;
}
