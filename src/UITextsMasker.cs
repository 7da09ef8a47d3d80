/*
 * Applies the root's masked font material to every UITextField beneath this object, including
 * inactive ones.
 */
using UnityEngine;

public class UITextsMasker : MonoBehaviour 
{
	void Start()
	{
		Material mat = UIRoot.Instance.FontMaskedMaterial;
		if(mat == null)
		{
			Debug.DebugBreak();
		}
		
		UITextField[] tfAll = GetComponentsInChildren<UITextField>(true);
		for( int i = 0; i < tfAll.Length; i++)
		{
			tfAll[i].ChangeMaterial( mat );
		}
	}
}
