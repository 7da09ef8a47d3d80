/*
 * Each frame, switches the text field to WantedSize while its text is longer than CharCount,
 * otherwise back to the size read in Awake, reapplying only on change.
 */
using UnityEngine;

public class AdaptText : MonoBehaviour
{
    public int CharCount;
    public int WantedSize;

    private int defaultSize;

    private UITextField textfield;

	// Use this for initialization
	void Awake ()
	{
	    textfield = GetComponent<UITextField>();
        defaultSize = textfield.size;
	}
	
	// Update is called once per frame
	void Update ()
	{
	    var size = textfield.text.Length > CharCount ? WantedSize : defaultSize;
	    if (size != textfield.size)
	    {
	        textfield.size = size;
            textfield.ApplyParameters();
	    }
	}
}
