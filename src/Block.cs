/*
 * A serializable block definition; Clone returns a shallow MemberwiseClone copy.
 */
using System;

[Serializable]
public class Block : Item
{
	public int[] faces;
	public bool transparent;
	public bool notVoxel;
	public bool isTID;
	public float toughness;

	public Block Clone()
	{
		return (Block)MemberwiseClone();
	}
}
