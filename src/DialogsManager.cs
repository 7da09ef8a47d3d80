/*
 * Drives on-screen dialog chains. A Dialog is found by child name or passed in, then shown in
 * either a story panel or a character panel, with the gameplay HUD hidden and camera input held
 * off. Story lines close themselves after their Duration through a timer coroutine, and SkipDialog
 * advances any line at once. Both move on to the Dialog's NextDialog until the chain ends. Ending
 * can fade to black, sends CompleteDialog to the quest manager and the caller, and then either
 * activates a configured object or restores the HUD and camera. Dialogs with TriggerSpecificEvent
 * set send FunctionName to their Caller on show, next, close and HUD reactivation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DialogsManager : MonoBehaviour {

	public GameObject DialogStoryGUI;
	public UITextField DialogStoryText;
	
	public GameObject DialogCharGUI;
	public UITextField DialogCharText;
	
	/// <summary>
	/// Set for each shown line and never cleared, so EndDialog and ReactivateHUD read the settings
	/// of the chain's last line.
	/// </summary>
	[HideInInspector]
	public Dialog CurrentDialog = null;

	/// <summary>
	/// Looked up again under the character panel each time a character line is shown, and null
	/// until the first one, which is why EndDialog checks it.
	/// </summary>
	[HideInInspector]
	public GameObject	SkipButton = null;

	/// <summary>
	/// Character lines shown since the chain began. Story lines never count, and EndDialog resets
	/// it to 0 so the next chain plays its intro animations again.
	/// </summary>
	[HideInInspector]
	public int DialogCount = 0;

	/// <summary>
	/// Cleared either at once when the ending activates ObjectToActivate, or after the
	/// ReactivateHUD delay. Update and EndAllDialog both depend on it.
	/// </summary>
	[HideInInspector]
	public bool IsInDialog = false;

	/// <summary>
	/// The caller given to the first line, carried unchanged through every following line and sent
	/// CompleteDialog when the chain ends.
	/// </summary>
	protected GameObject currentDialogCallerGO = null;

	// Counts shown lines and closes, so a story line's timer acts only on the line that started it.
	private int m_iDialogSerial = 0;
	
	public static DialogsManager Instance = null;

	void Awake ()
	{
		// Set in Awake, so the last manager to wake is the one other code reaches.
		Instance = this;
		
		DialogCharGUI.SetActive (false);
		DialogStoryGUI.SetActive (false);
		
	}


	public void ShowDialog (string strID, GameObject callerGO)
	{
		// A missing child, or one without a Dialog component, is ignored silently.
		Transform trans = transform.FindChild (strID);

		if (trans == null)
			return;

		Dialog dialog = trans.gameObject.GetComponent<Dialog> ();

		if (dialog == null)
			return;

		ShowDialog (dialog, callerGO);
	}
	
	public void ShowDialog (Dialog pDialog, GameObject callerGO=null)
	{
		WorldGame.Instance.GenericHUD.HideHelpNotice ();

		// If set trigger specific event
		if( pDialog.TriggerSpecificEvent && pDialog.Caller != null && pDialog.OnShowDialog)
		{
			// Get params
			if( pDialog.Params != null && pDialog.Params != string.Empty)
			{
				// A non-empty Params string becomes the message argument; otherwise the message is
				// sent with none. DontRequireReceiver lets a Caller lack the method. The other
				// three hooks follow the same pattern.
				pDialog.Caller.SendMessage( pDialog.FunctionName, pDialog.Params, SendMessageOptions.DontRequireReceiver);
			}
			else
			{
				pDialog.Caller.SendMessage( pDialog.FunctionName, SendMessageOptions.DontRequireReceiver);			
			}
		}		
		
		IsInDialog = true;
									
		CurrentDialog = pDialog;
		// Changes the serial, so any story-line timer still waiting will find a mismatch and do
		// nothing.
		m_iDialogSerial++;

		currentDialogCallerGO = callerGO;
		
		// Both panels go off first, so switching between story and character lines leaves only one
		// visible.
		DialogCharGUI.SetActive (false);
		DialogStoryGUI.SetActive (false);
		
		GameObject go = null;
		UITextField text = null;
		
		bool bFirstDialog = false;
		
		// Story
		if (pDialog.DialogType == Dialog.DialogTypes.STORY)
		{
			go = DialogStoryGUI;
			text = DialogStoryText;
			
			// A Duration of 0 or less starts no timer, and the line stays up until SkipDialog or
			// EndAllDialog.
			StartCoroutine (CloseDialog (pDialog.Duration));
		}
		else if (pDialog.DialogType == Dialog.DialogTypes.CHARACTER)
		{
			go = DialogCharGUI;
			
			Transform skipTrans = go.transform.FindChild("animation/SkipButton");
			// Re-enabled on each character line because EndDialog hides it during a fade.
			SkipButton = skipTrans.gameObject;
			SkipButton.SetActive (true);
									
			// The pre-increment means only the first character line of a chain, which takes the
			// count from 0 to 1, plays the text animation.
			if (++DialogCount == 1)
				bFirstDialog = true;
			
			text = DialogCharText;
			
			// Activate portrait
			ActivatePortraits( go.transform, pDialog.DialogPortraitType, pDialog.DialogMood );

		}
				
		// A localized result that starts with the Dialog object's own name, such as the name
		// itself, is treated as untranslated, and the inline DialogText is used instead.
		string strDialog = LocalizationsManager.GetLocaleString(pDialog.gameObject.name);
		if(strDialog.StartsWith(pDialog.gameObject.name))
			strDialog = pDialog.DialogText;
		
		StartCoroutine (SetTextDelayed (text, strDialog));
		go.SetActive (true);
		
		// True while DialogCount is 1: on the first character line of a chain, and on a story line
		// that follows just that one character line.
		if (DialogCount - 1 == 0)
			go.transform.FindChild ("animation").GetComponent<Animation>().Play ();
		
		if (bFirstDialog)
			text.GetComponent<Animation>().Play ();

		// The HUD stays hidden for the whole chain, and ReactivateHUD brings back either the main
		// HUD or the bow HUD.
		if (WorldGame.Instance.HUD.gameObject.activeSelf)
			WorldGame.Instance.HUD.gameObject.SetActive (false);

		WorldGame.Instance.Cam.InputEnabled = false;

	}
	
	IEnumerator SetTextDelayed( UITextField pText, string strText)
	{
		// Set delay, so the text is not change before the panel is active
		yield return( new WaitForSeconds(.03f));
		pText.text = strText;
	}

	/// <summary>
	/// Shows only the one of six fixed portrait children matching eCharType, and keeps it in trans.
	/// Under that portrait it then shows only the child named after eMood, so every portrait needs
	/// all six mood children.
	/// </summary>
	void ActivatePortraits(Transform pTrans, Dialog.DialogPortraitTypes eCharType, 
		                                     Dialog.DialogMoodTypes eMood )
	{
		Transform  trans = null;
		Transform  charTrans = null;

		// First activate Character depending on eDialogPortrait
		charTrans = pTrans.FindChild ("animation/Portraits/Elena");
		charTrans.gameObject.SetActive(eCharType == Dialog.DialogPortraitTypes.ELENA);
		if( charTrans.gameObject.activeSelf ){ trans = charTrans; }

		charTrans = pTrans.FindChild ("animation/Portraits/Tom");
		charTrans.gameObject.SetActive(eCharType == Dialog.DialogPortraitTypes.TOM);
		if( charTrans.gameObject.activeSelf ){ trans = charTrans; }

		charTrans = pTrans.FindChild ("animation/Portraits/Brendann");
		charTrans.gameObject.SetActive(eCharType == Dialog.DialogPortraitTypes.BRENDANN);
		if( charTrans.gameObject.activeSelf ){ trans = charTrans; }
		
		charTrans = pTrans.FindChild ("animation/Portraits/Aduro");
		charTrans.gameObject.SetActive(eCharType == Dialog.DialogPortraitTypes.ADURO);
		if( charTrans.gameObject.activeSelf ){ trans = charTrans; }

		charTrans = pTrans.FindChild ("animation/Portraits/Callum");
		charTrans.gameObject.SetActive(eCharType == Dialog.DialogPortraitTypes.CALLUM);
		if( charTrans.gameObject.activeSelf ){ trans = charTrans; }

		charTrans = pTrans.FindChild ("animation/Portraits/Raymond");
		charTrans.gameObject.SetActive(eCharType == Dialog.DialogPortraitTypes.RAYMOND);
		if( charTrans.gameObject.activeSelf ){ trans = charTrans; }

		// set mood
		trans.FindChild("NORMAL").gameObject.SetActive(eMood == Dialog.DialogMoodTypes.NORMAL);
		trans.FindChild("HAPPY").gameObject.SetActive(eMood == Dialog.DialogMoodTypes.HAPPY);
		trans.FindChild("VERY_HAPPY").gameObject.SetActive(eMood == Dialog.DialogMoodTypes.VERY_HAPPY);
		trans.FindChild("SAD").gameObject.SetActive(eMood == Dialog.DialogMoodTypes.SAD);
		trans.FindChild("WORRIED").gameObject.SetActive(eMood == Dialog.DialogMoodTypes.WORRIED);
		trans.FindChild("ANGRY").gameObject.SetActive(eMood == Dialog.DialogMoodTypes.ANGRY);
	}
	
	public void SkipDialog()
	{
		NextDialog ();
	}
	
	IEnumerator CloseDialog (float fTime)
	{

		// Checks the dialog current when the coroutine starts, before the wait; after it, a line that
		// was skipped, ended or replaced meanwhile is left alone.
		if (CurrentDialog == null || CurrentDialog.Duration <= 0)
			yield break;
		
		int iSerial = m_iDialogSerial;
		yield return new WaitForSeconds (fTime);
		
		// Example: a line is shown with serial 5 and Duration 4 and skipped after 1 s. The next
		// line raises the serial to 6, so when this wait ends 5 != 6 and the stale timer does
		// nothing.
		if (iSerial == m_iDialogSerial)
			NextDialog();
	}
	
	/// <summary>
	/// Fires the OnNextDialog hook of the line being left, then shows the next line with the same
	/// caller. A line without NextDialog ends the chain instead.
	/// </summary>
	void NextDialog ()
	{
		if (CurrentDialog != null && CurrentDialog.NextDialog != null) 
		{
			if( CurrentDialog.TriggerSpecificEvent && CurrentDialog.Caller != null && CurrentDialog.OnNextDialog)
			{
				// Get params
				if( CurrentDialog.Params != null && CurrentDialog.Params != string.Empty)
				{
					CurrentDialog.Caller.SendMessage( CurrentDialog.FunctionName, CurrentDialog.Params, SendMessageOptions.DontRequireReceiver);
				}
				else
				{
					CurrentDialog.Caller.SendMessage( CurrentDialog.FunctionName, SendMessageOptions.DontRequireReceiver);			
				}
			}		
			
			ShowDialog (CurrentDialog.NextDialog, currentDialogCallerGO);
		}
		else
		{
			StartCoroutine (EndDialog ());
		}
	}
	
	/// <summary>
	/// Does nothing outside a dialog; otherwise ends the chain from the current line without firing
	/// OnNextDialog.
	/// </summary>
	public void EndAllDialog ()
	{
		if (!IsInDialog)
			return;
		
		if (CurrentDialog == null)
			return;
		
		StartCoroutine (EndDialog ());
	}
	
	
	IEnumerator EndDialog ()
	{
		m_iDialogSerial++;
		if (CurrentDialog.FadeAfterDialog)
		{
			// The screen fades to black during the one-second wait, before anyone is notified or
			// the panels are hidden.
			UIRoot.Instance.FadeToBlack (1);
			
			if (SkipButton != null)
				SkipButton.SetActive (false);
			
			yield return new WaitForSeconds (1);
		}
				
		// Check quest related stuff
		QuestManager.Instance.Notify ("CompleteDialog", CurrentDialog);
		
		// The quest notification and this message both receive the chain's last line, not its
		// first.
		if( currentDialogCallerGO != null)
		{
			currentDialogCallerGO.SendMessage("CompleteDialog", CurrentDialog, SendMessageOptions.DontRequireReceiver);
		}

		DialogCount = 0;
		DialogStoryGUI.SetActive (false);
		DialogCharGUI.SetActive (false);
		
		// In this branch IsInDialog clears at once, but the HUD and camera input are not restored
		// here and the OnCloseDialog hook does not fire.
		if (CurrentDialog.ObjectToActivate != null)
		{
			CurrentDialog.ObjectToActivate.SetActive (true);
			WorldGame.Instance.Player.GetController ().Move (Vector3.forward * .01f );
			IsInDialog = false;
		}
		else
		{	
			// If set trigger specific event
			if( CurrentDialog.TriggerSpecificEvent && CurrentDialog.Caller != null && CurrentDialog.OnCloseDialog)
			{
				// Get params
				if( CurrentDialog.Params != null && CurrentDialog.Params != string.Empty)
				{
					CurrentDialog.Caller.SendMessage( CurrentDialog.FunctionName, CurrentDialog.Params, SendMessageOptions.DontRequireReceiver);
				}
				else
				{
					Debug.Log("CALLING UNLOCK " + CurrentDialog.transform.name);
					CurrentDialog.Caller.SendMessage( CurrentDialog.FunctionName, SendMessageOptions.DontRequireReceiver);			
				}
			}		
			
			// Without a fade the HUD returns after 0.25 s. After a fade, the one-second black wait
			// has already passed, so the delay is 0.
			float fReactivateTime = 0.25f;

			if( CurrentDialog.FadeAfterDialog)
			{
				fReactivateTime = 0;
			}
			
			if (!CurrentDialog.DontReactivateHUD)
				StartCoroutine (ReactivateHUD (fReactivateTime));
		}
		
		// The screen fades back 0.2 s after the ending work above; DontFadeOut leaves it black.
		if (CurrentDialog.FadeAfterDialog)
		{
			yield return new WaitForSeconds (0.2f);
			
			if (!CurrentDialog.DontFadeOut)
			{
				UIRoot.Instance.FadeToTransparent (1);
				yield return new WaitForSeconds (1);
			}
		}	
	}
	
	
	/// <summary>
	/// Fires the OnReactivateHUD hook before waiting. After fReactivateTime it restores the bow HUD
	/// if one exists and Elenna.BowEnabled is set, otherwise the main HUD. Only then does it clear
	/// IsInDialog and return camera input.
	/// </summary>
	IEnumerator ReactivateHUD (float fReactivateTime)
	{

		if (CurrentDialog.FadeAfterDialog)
		{
			// Show next quest entry with a delay
			QuestManager.QuestMenuDelay = 1.5f;
		}

		// If set trigger specific event
		if( CurrentDialog.TriggerSpecificEvent && CurrentDialog.Caller != null && CurrentDialog.OnReactivateHUD)
		{
			// Get params
			if( CurrentDialog.Params != null && CurrentDialog.Params != string.Empty)
			{
				CurrentDialog.Caller.SendMessage( CurrentDialog.FunctionName, CurrentDialog.Params, SendMessageOptions.DontRequireReceiver);
			}
			else
			{
				CurrentDialog.Caller.SendMessage( CurrentDialog.FunctionName, SendMessageOptions.DontRequireReceiver);			
			}
		}		

		yield return new WaitForSeconds (fReactivateTime);
		
		if( WorldGame.Instance.BowHUD != null && Elenna.BowEnabled)
		{
			WorldGame.Instance.BowHUD.gameObject.SetActive(true);
		}
		else
		{
			WorldGame.Instance.HUD.gameObject.SetActive (true);			
		}

		IsInDialog = false;
		
		WorldGame.Instance.Cam.InputEnabled = true;

		WorldGame.Instance.Minimap.RefreshIconsVisibility();

		// Deactivate aduro
		if( WorldGame.Instance.AduroNPC != null)
		{
			WorldGame.Instance.AduroNPC.SetActive(false);
		}

		// End cutscene
		CutscenesManager.Instance.EndCutscene();
	}
	
	/// <summary>
	/// Reapplies the camera input lock on every frame while IsInDialog is true, so input switched
	/// on during a dialog is off again by the next frame.
	/// </summary>
	void Update ()
	{
		if (IsInDialog && WorldGame.Instance != null && WorldGame.Instance.Cam != null && WorldGame.Instance.Cam.InputEnabled)
			WorldGame.Instance.Cam.InputEnabled = false;
	}
}
