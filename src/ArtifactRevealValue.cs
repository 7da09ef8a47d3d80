/*
 * Pairs a currency type name with an integer amount.
 */
using UnityEngine;

public class ArtifactRevealValue
{
	public string CurrencyType;
	public int 	  Value;
	public ArtifactRevealValue( string strType, int iValue)
	{
		CurrencyType = strType;
		Value = iValue;
	}
}
