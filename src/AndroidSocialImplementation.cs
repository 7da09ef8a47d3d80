/*
 * Connects the game's achievement reporting to Google Play Games through PlayGameServices calls
 * and GPGManager events. Init clears the login flag, subscribes the event handlers, starts the
 * service and loads each achievement's last reported progress from PlayerPrefs. After a successful
 * sign-in, a coroutine polls the achievement metadata to learn each achievement's type, completed
 * steps and unlocked state. ReportAchievementDone unlocks known standard achievements or sends
 * only the step difference for the others. The success callbacks feed OnAchievementSent, which
 * stores the new progress and saves it, and progress is also saved whenever the app is paused.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// 
///
/// Class: AndroidSocialImplementation
/// 
/// Description: 
/// Class handling all interactions related to SOCIAL stuff (login, achievements, leaderboards) based on the Android APIs
/// It implements SocialImplementation interface so it can be compared with class ios.
///
public class AndroidSocialImplementation : MonoBehaviour, SocialImplementation
{
	private const bool LOGS_ARE_ENABLED = false;

	/// <summary>
	/// Key prefix for PlayerPrefs; each achievement's last sent progress is stored under this
	/// prefix followed by its id.
	/// </summary>
	private const string kProgressAchievementValueSent = "ach_progr_sent_";
	
	/// <summary>
	/// Compared with the type field of the service's achievement metadata; until metadata arrives
	/// an achievement's type is stored as -1, which matches neither value.
	/// </summary>
	private const int TYPE_STANDARD = 0;
	private const int TYPE_INCREMENTAL = 1;
	
	private bool isLoggedIn = false;
	public bool IsLoggedIn {get{return isLoggedIn;}}
	
	/// <summary>
	/// Last progress value recorded for each achievement id, used as the baseline when computing
	/// the step difference to send.
	/// </summary>
	private Dictionary<string,int> progressSentByAchievementId;
	private Dictionary<string,int> achievementTypeById;
	/// <summary>
	/// Unlocked state per id, filled from metadata and set true after a successful unlock callback;
	/// it can also hold ids that are not in the game's enum.
	/// </summary>
	private Dictionary<string,bool> achievementUnlockedById;
	private bool achievementsMetaAreLoaded;
	
	
	
	
	
	#region implemented abstract methods
	
	public void Init ()
	{
		Log ("Init");
		
		isLoggedIn = false;
		
		// Handlers are added with +=, so calling Init more than once without
		// DisableGooglePlayServicesCallbacks registers each handler again and it runs twice per
		// event.
		InitializeGooglePlayServicesCallbacks();
		
		PlayGameServices.init("", false, true, true);
		
		LoadProgressSent();
	}
	
	/// <summary>
	/// Rebuilds all three dictionaries from scratch. The loop casts each index to the enum, so it
	/// relies on the enum values running 0 to N-1, and two enum values mapping to the same id would
	/// make Add throw.
	/// </summary>
	private void LoadProgressSent()
	{
		Log ("LoadProgressSent");
		
		string debugStr = "";
		
		progressSentByAchievementId = new Dictionary<string, int>();
		achievementTypeById = new Dictionary<string, int>();
		achievementUnlockedById = new Dictionary<string, bool>();
		
		for(int i=0; i < System.Enum.GetValues(typeof(GameCenterAchievements.AchievementType)).Length; i++)
		{
			string achievementId = GameCenterAchievements.Instance.GetAchievementID((GameCenterAchievements.AchievementType)i);
			int progressSent = PlayerPrefs.GetInt(kProgressAchievementValueSent + achievementId, 0);
			progressSentByAchievementId.Add(achievementId, progressSent);
			achievementTypeById.Add(achievementId, -1); //default value
			achievementUnlockedById.Add(achievementId, false);
			
			debugStr += ((GameCenterAchievements.AchievementType)i) + "  -  " + progressSent + "\n";
		}
		
		Log ("LoadProgressSent - debugStr: \n" + debugStr);
	}
	
	/// <summary>
	/// Writes the in-memory baseline back for every enum achievement; it needs LoadProgressSent to
	/// have run, since a missing id makes the indexer throw.
	/// </summary>
	private void SaveProgressSent()
	{
		Log ("SaveProgressSent");
		
		string debugStr = "";

		for(int i=0; i < System.Enum.GetValues(typeof(GameCenterAchievements.AchievementType)).Length; i++)
		{
			string achievementId = GameCenterAchievements.Instance.GetAchievementID((GameCenterAchievements.AchievementType)i);
			int progressSent = progressSentByAchievementId[achievementId];
			PlayerPrefs.SetInt(kProgressAchievementValueSent + achievementId, progressSent);
			
			debugStr += ((GameCenterAchievements.AchievementType)i) + ": " + progressSent + "\n";
		}
		
		PlayerPrefs.Save();
		
		Log ("SaveProgressSent - debugStr: \n" + debugStr);
	}
	
	/// <summary>
	/// Saving when the app goes to the background keeps the baseline if the process is then killed.
	/// </summary>
	void OnApplicationPause(bool paused) 
	{ 
		if (paused)
		{
			SaveProgressSent();
		}
	}
	
	public void LogIn ()
	{
		Log ("LogIn");
		
		PlayGameServices.authenticate();
	}
	
	public void OnApplicationResumed()
	{
	}
	
	/// <summary>
	/// Perc is treated as a step count, not a fraction, after the standard check. Example: baseline
	/// 3 and perc 5.7 floor to 5, so 2 steps are sent; perc 3.9 gives a difference of 0 and nothing
	/// is sent. The baseline only moves when a success callback reaches OnAchievementSent.
	/// </summary>
	public void ReportAchievementDone (GameCenterAchievements.AchievementType achievementType, float perc)
	{
		if (!isLoggedIn) {return;}
		
		Log ("ReportAchievementDone - loggedin: " + isLoggedIn);
		
		string achievementId = GameCenterAchievements.Instance.GetAchievementID(achievementType); 
		// Only an achievement whose metadata says standard is unlocked outright; before metadata
		// loads its type is -1, so it takes the increment path, and a standard one with perc below
		// 1 floors to 0 and normally returns early.
		if (achievementTypeById.ContainsKey(achievementId)  &&  achievementTypeById[achievementId] == TYPE_STANDARD  && perc >= 1f)
		{	// it's a STANDARD achievement... we unlock it, not matter what is the value of "perc"
			UnlockAchievement (achievementId);
			return;
		}
		
		// we want to know the unlocked progress inside the achievement (not the perc)
		int currProgress = Mathf.FloorToInt(perc);	
		int lastProgressSent = progressSentByAchievementId[achievementId];
		int progressDiff = currProgress - lastProgressSent;
		if (progressDiff <= 0) {return;}
		Log ("ReportAchievementDone - id: " + achievementId + " - progress: " + perc + " - progressDiff: " + progressDiff);
		PlayGameServices.incrementAchievement(achievementId, progressDiff);
	}
	
	private void UnlockAchievement (string achievementId)
	{
		Log ("UnlockAchievement - achId: " + achievementId);
		
		PlayGameServices.unlockAchievement(achievementId, true);
		
	}
	
	public void ShowLeaderboards ()
	{
		Log ("ShowLeaderboards");
		PlayGameServices.showLeaderboards();
	}
	
	public void ShowAchievements ()
	{
		Log ("ShowAchievements");
		PlayGameServices.showAchievements();
	}
	
	#endregion
	
	
	
	#region Google Play Services callbacks
	
	public void InitializeGooglePlayServicesCallbacks()
	{
		GPGManager.authenticationSucceededEvent += authenticationSucceededEvent;
		GPGManager.authenticationFailedEvent += authenticationFailedEvent;
		GPGManager.licenseCheckFailedEvent += licenseCheckFailedEvent;
		GPGManager.userSignedOutEvent += userSignedOutEvent;
		GPGManager.submitScoreFailedEvent += submitScoreFailedEvent;
		GPGManager.submitScoreSucceededEvent += submitScoreSucceededEvent;
		GPGManager.unlockAchievementFailedEvent += unlockAchievementFailedEvent;
		GPGManager.unlockAchievementSucceededEvent += unlockAchievementSucceededEvent;
		GPGManager.incrementAchievementFailedEvent += incrementAchievementFailedEvent;
		GPGManager.incrementAchievementSucceededEvent += incrementAchievementSucceededEvent;
		GPGManager.revealAchievementFailedEvent += revealAchievementFailedEvent;
		GPGManager.revealAchievementSucceededEvent += revealAchievementSucceededEvent;
	}
	
	public void DisableGooglePlayServicesCallbacks()
	{
		GPGManager.authenticationSucceededEvent -= authenticationSucceededEvent;
		GPGManager.authenticationFailedEvent -= authenticationFailedEvent;
		GPGManager.licenseCheckFailedEvent -= licenseCheckFailedEvent;
		GPGManager.userSignedOutEvent -= userSignedOutEvent;
		GPGManager.submitScoreFailedEvent -= submitScoreFailedEvent;
		GPGManager.submitScoreSucceededEvent -= submitScoreSucceededEvent;
		GPGManager.unlockAchievementFailedEvent -= unlockAchievementFailedEvent;
		GPGManager.unlockAchievementSucceededEvent -= unlockAchievementSucceededEvent;
		GPGManager.incrementAchievementFailedEvent -= incrementAchievementFailedEvent;
		GPGManager.incrementAchievementSucceededEvent -= incrementAchievementSucceededEvent;
		GPGManager.revealAchievementFailedEvent -= revealAchievementFailedEvent;
		GPGManager.revealAchievementSucceededEvent -= revealAchievementSucceededEvent;
	}
	
	
	// Listeners/callbacks for Google Play Services events

	void 	authenticationSucceededEvent (string param) {Log ("authenticationSucceededEvent - " + param); isLoggedIn = true; StartCoroutine (WaitForAchievementMetadataAtLogin()); BeastQuest_CloudManager.Instance.OnPlayServicesLoginSuccess();}
	IEnumerator WaitForAchievementMetadataAtLogin()
	{
		Log ("WaitForAchievementMetadataAtLogin");
		int frame = 0;
		// Polls once per frame for up to 120 frames and stops at the first non-empty list; if none
		// arrives, types stay -1 and baselines keep their saved values.
		while (frame < 120)
		{
			List<GPGAchievementMetadata> achievementsMeta = PlayGameServices.getAllAchievementMetadata(); 
			if (achievementsMeta.Count > 0)
			{
				Log ("WaitForAchievementMetadataAtLogin - achievementsMeta.Count: " + achievementsMeta.Count);
				for (int i=0; i<achievementsMeta.Count; i++)
				{
					LogAchievementMetadata (achievementsMeta[i]);
					string achId = achievementsMeta[i].achievementId;
					
					if (progressSentByAchievementId.ContainsKey(achId))
					{
						// The server's completed steps replace the saved baseline, with negative
						// values clamped to 0.
						progressSentByAchievementId[achId] = System.Math.Max(0, achievementsMeta[i].completedSteps);
					}
					
					if (achievementTypeById.ContainsKey(achId))
					{
						achievementTypeById[achId] = achievementsMeta[i].type;
					}
					
					
					// Any timestamp other than -1 is taken as unlocked.
					bool achievementUnlockedInMeta = (achievementsMeta[i].lastUpdatedTimestamp != -1);
					if (achievementUnlockedById.ContainsKey(achId))
					{
						achievementUnlockedById[achId] = achievementUnlockedInMeta;
					}
					else
					{
						// Ids missing from the game's enum get an unlocked entry here but no
						// baseline or type.
						achievementUnlockedById.Add (achId, achievementUnlockedInMeta);
					}
				}
				
				achievementsMetaAreLoaded = true;
				break;
			}
			
			yield return new WaitForEndOfFrame(); 
			++frame;
		}
	}
	void LogAchievementMetadata (GPGAchievementMetadata ach) {Log ("#] ACHIEVEMENT - id: " + ach.achievementId + " - lastUpdatedTimestamp: " + ach.lastUpdatedTimestamp + " - type: " + ach.type);}
	
	void 	authenticationFailedEvent (string param) {Log ("authenticationFailedEvent - " + param); isLoggedIn = false;}
	void 	licenseCheckFailedEvent () {}
	void 	userSignedOutEvent () {Log ("userSignedOutEvent"); isLoggedIn = false; BeastQuest_CloudManager.Instance.OnPlayServicesLogout();}
	
	void 	submitScoreFailedEvent (string leaderboardId, string error) {}
	void 	submitScoreSucceededEvent (string leaderboardId, Dictionary<string,object> scoreReport) {}
	
	void 	unlockAchievementFailedEvent (string achievementId, string error) {Log ("unlockAchievementFailedEvent: " + achievementId + " - error: " + error);}
	/// <summary>
	/// The value passed on is the inverse of the stored unlocked flag, so it is true only when this
	/// id was tracked and not yet unlocked, and false for unknown ids; the service's newlyUnlocked
	/// is only logged. The indexer set then adds or updates the entry.
	/// </summary>
	void 	unlockAchievementSucceededEvent (string achievementId, bool newlyUnlocked) 
	{
		bool achievementUnlockedInMeta  = false;
		if (achievementUnlockedById.ContainsKey(achievementId))
		{
			achievementUnlockedInMeta = !achievementUnlockedById[achievementId];
		}
		Log ("unlockAchievementSucceededEvent: " + achievementId + " - newlyUnlocked: " + newlyUnlocked + " - from meta: " + achievementUnlockedInMeta + " - meta available: " + achievementUnlockedById.ContainsKey(achievementId)); 
		OnAchievementSent(achievementId, achievementUnlockedInMeta);
		achievementUnlockedById[achievementId] = true;
	}
	
	void 	incrementAchievementFailedEvent (string achievementId, string error) {Log ("incrementAchievementFailedEvent: " + achievementId + " - error: " + error);}
	void 	incrementAchievementSucceededEvent (string achievementId, bool newlyUnlocked) {Log ("incrementAchievementSucceededEvent: " + achievementId + " - newlyUnlocked: " + newlyUnlocked); OnAchievementSent(achievementId, newlyUnlocked);}
	
	void 	revealAchievementFailedEvent (string achievementId, string error) {}
	void 	revealAchievementSucceededEvent (string achievementId) {}
	
	
	/// <summary>
	/// Stores the game's current floored Perc as the new baseline rather than adding the sent
	/// difference, then saves every achievement. Example: Perc 7.4 stores 7, so the next report
	/// sends only steps above 7.
	/// </summary>
	void OnAchievementSent (string achievementId, bool newlyUnlocked)
	{
		Log ("OnAchievementSent: " + achievementId);
		GameCenterAchievements.AchievementType achievementType = GameCenterAchievements.Instance.GetAchievementType(achievementId); 
		if (GameCenterAchievements.Instance != null)
		{
			GameCenterAchievements.Instance.OnAchievementProgressSent(achievementType, newlyUnlocked);
		}
		
		int currProgress = Mathf.FloorToInt (GameCenterAchievements.Instance.GetAchievement(achievementType).Perc);
		Log ("            " + achievementType + ": " + currProgress);
		progressSentByAchievementId[achievementId] = currProgress;
		SaveProgressSent();
	}
	
	/// <summary>
	/// The body is empty, so every Log call produces no output, although its message string is
	/// still built.
	/// </summary>
	void 	Log (string logStr) {}
	
	#endregion
}
