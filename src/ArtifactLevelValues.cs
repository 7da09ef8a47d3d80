/*
 * Holds the values for one artifact level: a string, three float values, and the upgrade piece
 * count with its cost per piece.
 */
using UnityEngine;

public class ArtifactLevelValues
{
	public string StringValue;
	public float  Value1;
	public float  Value2;
	public float  Value3;
	public int    UpgradePieces;
	public int    CostPerPiece;
	
	
	/// <summary>
	/// Each argument is copied into the field of the same position, so the argument order must
	/// match.
	/// </summary>
	public ArtifactLevelValues(string strValue,float fOne, float fTwo, float fThree, int iUpgradePieces, int iCostPerPiece)
	{
		StringValue   = strValue;
		Value1        = fOne;
		Value2        = fTwo;
		Value3        = fThree;
		UpgradePieces = iUpgradePieces;
		CostPerPiece  = iCostPerPiece;
	}
	
}
