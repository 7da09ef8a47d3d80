using UnityEngine;

public class Dialog : MonoBehaviour
{
    public enum DialogPortraitTypes
    {
        NONE = 0,
        ELENA,
        TOM,
        BRENDANN,
        ADURO,
        CALLUM,
        RAYMOND
    }

    public enum DialogTypes
    {
        STORY = 0,
        CHARACTER
    }

    public enum DialogMoodTypes
    {
        NORMAL = 0,
        HAPPY,
        VERY_HAPPY,
        SAD,
        WORRIED,
        ANGRY
    }

    public DialogPortraitTypes DialogPortraitType;
    public DialogTypes DialogType;
	public DialogMoodTypes DialogMood;
    public string DialogText;
    public Dialog NextDialog;
    /// <summary>
    /// A positive Duration moves on to the next dialog automatically after that time.
    /// </summary>
    public float Duration = 0f; // Auto go to next dialog if this value is set to > 0
    public GameObject ObjectToActivate; // Object to set active or deactivate when dialog ends and this is the last dialog or duration=0
    public bool FadeAfterDialog;
    public bool TriggerSpecificEvent = false;
    public GameObject Caller;
    public string FunctionName;
    public string Params;
    public bool OnNextDialog = false;
    public bool OnShowDialog = false;
    public bool OnCloseDialog;
    public bool OnReactivateHUD = false;
    public bool DontReactivateHUD = false;
    public bool DontFadeOut;
}
