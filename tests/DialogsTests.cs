/*
 * Checks the dialog system: chains of character and story lines, the callbacks and events a line
 * can fire, dialogs opened by id, scene objects switched by quests, the web demo end trigger,
 * scripted character moves and two small UI helpers. Lines are Dialog components made as children
 * of the DialogsManager's object, which is where opening by id finds them, and Receiver records
 * every message a line sends back. Quests here are completed by a CompleteDialog event that names
 * them. The HUD and camera input checks show when a dialog takes control from the player and when
 * it hands it back, with the timing driven by EngineHost.Run.
 */
using UnityEngine;
using Xunit;
using P = Dialog.DialogPortraitTypes;
using M = Dialog.DialogMoodTypes;

public class DialogsTests
{
	/// <summary>
	/// CompleteDialog receives the dialog itself and OnEvent receives the line's Params; each call
	/// appends to Got with a trailing ";".
	/// </summary>
	public class Receiver : MonoBehaviour
	{
		public string Got = "";
		void CompleteDialog(Dialog d) { Got += "done " + d.name + ";"; }
		void OnEvent(string s) { Got += s + ";"; }
	}

	static void Run(float f) => EngineHost.Run(f);
	static bool Hud(WorldScene s) => s.World.HUD.gameObject.activeSelf;
	static bool Cam(WorldScene s) => s.World.Cam.InputEnabled;
	static float Alpha => UIRoot.Instance.FadeAlpha;
	static Collider Player(WorldScene s) => s.Player.GetComponent<CharacterController>();
	/// <summary>
	/// strPath is a portrait and mood such as "Tom/HAPPY", or a portrait alone such as "Tom" to
	/// check all of its moods.
	/// </summary>
	static bool On(DialogsManager d, string strPath) => d.DialogCharGUI.transform.Find("animation/Portraits/" + strPath).gameObject.activeSelf;

	static Dialog Line(DialogsManager d, string strName, P ePortrait = P.NONE, M eMood = 0)
	{
		Dialog l = WorldScene.Child(d.gameObject, strName).AddComponent<Dialog>();
		l.DialogType = ePortrait == P.NONE ? Dialog.DialogTypes.STORY : Dialog.DialogTypes.CHARACTER;
		// The text is the name plus "!", so an assert can tell which line is showing.
		l.DialogText = strName + "!";
		l.DialogPortraitType = ePortrait;
		l.DialogMood = eMood;
		return l;
	}

	// Quests each done by a "CompleteDialog" event naming it.
	static Quest[] Quests(params string[] astrNames)
	{
		GameObject pRoot = new GameObject("StoryQuests");
		Quest[] q = System.Array.ConvertAll(astrNames, n => WorldScene.Child(pRoot, n).AddComponent<Quest>());
		foreach (Quest x in q)
			x.Steps = new[] { new QuestStep { EventName = "CompleteDialog", Target = x.name } };
		pRoot.AddComponent<QuestManager>();
		return q;
	}

	[Fact]
	public void ATriggeredChainShowsItsLinesThenGivesControlBack()
	{
		WorldScene s = WorldScene.Build();
		DialogsManager d = DialogsManager.Instance;
		Quest q = Quests("Bye")[0];
		Dialog l = Line(d, "Hi", P.TOM, M.HAPPY);
		l.NextDialog = Line(d, "Bye", P.ELENA, M.ANGRY);
		GameObject pIcon = new GameObject("TomIcon");
		pIcon.SetActive(false);
		// The minimap icon is tied to the first line's object; it starts hidden and must be active
		// once the chain ends.
		s.World.Minimap.Icons = new[] { pIcon };
		s.World.Minimap.IconTargets = new[] { l.gameObject };
		// The current cutscene is expected to be turned off when the chain ends.
		GameObject pCutscene = CutscenesManager.Instance.CurrentCutscene = new GameObject("Intro");
		DialogTrigger t = new GameObject("TomTrigger").AddComponent<DialogTrigger>();
		t.DialogToShow = l;

		t.SendMessage("OnTriggerEnter", Player(s));
		Run(0.1f);
		// 0.1 s after the trigger, Tom's happy portrait shows the first line, and both the HUD and
		// the camera input are off.
		Assert.True(d.DialogCharGUI.activeSelf && On(d, "Tom/HAPPY") && d.DialogCharText.text == "Hi!");
		Assert.False(On(d, "Elena") || On(d, "Tom/NORMAL") || Hud(s) || Cam(s));
		d.SkipDialog();
		Run(0.1f);
		Assert.True(On(d, "Elena/ANGRY") && !On(d, "Tom") && d.DialogCharText.text == "Bye!");
		d.SkipDialog();
		// The quest named after the last line completes the moment that line is skipped, before
		// any time passes.
		Assert.True(q.Completed);
		// At 0.2 s the dialog window is closed but control is not yet back; by 0.3 s the HUD,
		// camera and icon are on again.
		Run(0.2f);
		Assert.False(d.DialogCharGUI.activeSelf || Hud(s) || Cam(s));
		Run(0.1f);
		Assert.True(Hud(s) && Cam(s) && pIcon.activeSelf);
		Assert.False(d.IsInDialog || pCutscene.activeSelf);

		// Elenna controlled, with the bow: only her collider fires; the bow HUD comes back instead.
		s.World.ElennaNPC.ControlledByPlayer = Elenna.BowEnabled = true;
		t.SendMessage("OnTriggerEnter", Player(s));
		// The player's collider no longer opens the dialog, but Elenna's collider does.
		Assert.False(d.IsInDialog);
		t.SendMessage("OnTriggerEnter", s.World.ElennaNPC.gameObject.AddComponent<CapsuleCollider>());
		d.EndAllDialog();
		Run(0.3f);
		Elenna.BowEnabled = false;
		Assert.True(s.World.BowHUD.gameObject.activeSelf && !Hud(s));
	}

	[Fact]
	public void StoryLinesCloseFadeActivateAndCall()
	{
		WorldScene s = WorldScene.Build();
		DialogsManager d = DialogsManager.Instance;
		Dialog l = Line(d, "Night");
		l.Duration = 1;
		l.FadeAfterDialog = true;
		// Duration is 1 s: the text shows at 0.9 s; at 1.9 s the fade is past 0.8 with the window
		// still up; at 2.2 s it is fully black, the window is closed and the HUD is back; by 3.5 s
		// the fade has cleared.
		d.ShowDialog(l);
		Run(0.9f);
		Assert.Equal("Night!", d.DialogStoryText.text);
		Run(1.0f);
		Assert.True(Alpha > 0.8f && d.DialogStoryGUI.activeSelf);
		Run(0.3f);
		Assert.True(Alpha == 1 && Hud(s) && !d.DialogStoryGUI.activeSelf);
		Run(1.3f);
		Assert.Equal(0, Alpha);

		Receiver r = new GameObject("Chest").AddComponent<Receiver>();
		Dialog n = (l = Line(d, "Open")).NextDialog = Line(d, "Opened");
		// Showing l calls OnEvent("lid") and skipping it calls it again; n has no Params, so its
		// close and HUD calls add only ";" each, giving "lid;lid;;;".
		l.TriggerSpecificEvent = l.OnShowDialog = l.OnNextDialog = n.TriggerSpecificEvent = n.OnCloseDialog = n.OnReactivateHUD = true;
		l.Caller = n.Caller = r.gameObject;
		l.FunctionName = n.FunctionName = "OnEvent";
		l.Params = "lid";
		d.ShowDialog(l);
		Assert.Equal("lid;", r.Got);
		d.SkipDialog();
		Assert.Equal("lid;lid;", r.Got);
		d.SkipDialog();
		Assert.Equal("lid;lid;;;", r.Got);
		Run(0.3f);

		(l = Line(d, "Gate")).ObjectToActivate = new GameObject("OpenGate");
		l.ObjectToActivate.SetActive(false);
		d.ShowDialog(l);
		d.SkipDialog();
		Run(0.5f);
		// Once the line closes, the object is activated, while the HUD stays off.
		Assert.True(l.ObjectToActivate.activeSelf && !d.IsInDialog && !Hud(s));
	}

	[Fact]
	public void DialogsByIdTellTheCallerTheRestDoNothing()
	{
		WorldScene s = WorldScene.Build();
		DialogsManager d = DialogsManager.Instance;
		Receiver r = new GameObject("Aduro").AddComponent<Receiver>();
		Line(d, "Hint");
		// This line closes without giving the HUD back.
		Line(d, "Stay").DontReactivateHUD = true;

		d.EndAllDialog();
		// An unknown id shows nothing and leaves the HUD and camera on.
		d.ShowDialog("Nothing", r.gameObject);
		Run(0.5f);
		Assert.False(d.IsInDialog || d.DialogStoryGUI.activeSelf);
		Assert.True(Hud(s) && Cam(s));

		d.ShowDialog("Hint", r.gameObject);
		d.EndAllDialog();
		Run(0.3f);
		// Ending the dialog early still sends the caller CompleteDialog with the Hint dialog.
		Assert.True(Hud(s) && r.Got == "done Hint;");
		// A timed line ended early: its timer leaves the next conversation open.
		Dialog l = Line(d, "Dusk");
		l.Duration = 1;
		d.ShowDialog(l);
		d.EndAllDialog();
		Run(0.5f);
		d.ShowDialog("Hint", r.gameObject);
		Run(0.7f);
		// The Hint window is still open 0.7 s after it was shown, and the caller has not been told
		// again.
		Assert.True(d.DialogStoryGUI.activeSelf && r.Got == "done Hint;");
		d.EndAllDialog();
		Run(0.3f);
		// With DontReactivateHUD and no caller, the HUD and camera both stay off after the line.
		d.ShowDialog("Stay", null);
		d.SkipDialog();
		Run(0.5f);
		Assert.False(Hud(s) || Cam(s));
	}

	[Fact]
	public void BowsAndCampFollowTheQuests()
	{
		WorldScene.Build();
		Quest[] q = Quests("Prologue", "Bow");
		string strSeen = "";
		// New managers are built each round, so they read the quest state at their start: with no
		// quest done both bows show and the camp is hidden; after the prologue the bows hide and
		// the camp shows; after the bow quest all three show.
		for (int i = 0; i < 3; i++)
		{
			ElennasBowManager b = new GameObject("Bows").AddComponent<ElennasBowManager>();
			EposBaseCampHandler c = new GameObject("Camp").AddComponent<EposBaseCampHandler>();
			b.PrologueQuest = c.FirstQuest = q[0];
			b.BowQuest = q[1];
			(b.Bow1 = new GameObject("Bow1")).SetActive(i > 0);
			b.Bow2 = new GameObject("Bow2");
			(c.Camp = new GameObject("Tents")).SetActive(i == 0);
			EngineHost.Step();
			strSeen += b.Bow1.activeSelf + "" + b.Bow2.activeSelf + c.Camp.activeSelf + " ";
			QuestManager.Instance.Notify("CompleteDialog", q[i % 2].name);
		}
		Assert.Equal("TrueTrueFalse FalseFalseTrue TrueTrueTrue ", strSeen);
	}

	[Fact]
	public void OnlyTheLivePlayerEndsTheDemoFadingToItsPage()
	{
		WorldScene s = WorldScene.Build();
		GameObject e = new GameObject("EndWebDemo", typeof(EndWebDemoTrigger));
		// A crow's collider is ignored, and so is the player while its health is 0.
		e.SendMessage("OnTriggerEnter", new GameObject("Crow").AddComponent<SphereCollider>());
		s.Player.GetComponent<Character>().Health = 0;
		e.SendMessage("OnTriggerEnter", Player(s));
		Run(1.1f);
		Assert.True(Hud(s) && Cam(s) && Alpha == 0);

		s.Player.GetComponent<Character>().Health = 10;
		e.SendMessage("OnTriggerEnter", Player(s));
		// A live player loses camera input at once; at 0.9 s the fade is past 0.8; at 1.1 s the
		// end page is up and fading in; at 2.1 s the fade is clear, with the camera still off.
		Assert.False(Cam(s));
		Run(0.9f);
		Assert.True(Hud(s) && Alpha > 0.8f);
		Run(0.2f);
		Assert.Equal("EndWebDemoPage", UIManager.Instance.ActivePageName);
		Assert.True(!Hud(s) && Alpha < 1);
		Run(1.0f);
		Assert.True(Alpha == 0 && !Cam(s) && UIManager.Instance.ActivePageName == "EndWebDemoPage");
	}

	[Fact]
	public void ScriptedMovesPlaceEaseTurnIdleAndStop()
	{
		WorldScene.Build();
		GameObject c = new GameObject("Elenna", typeof(Elenna), typeof(CharacterAnimator), typeof(LookPlayer));
		Transform h = WorldScene.Child(c, "helena").transform;
		Animator a = h.gameObject.AddComponent<Animator>();
		h.localPosition = Vector3.up;
		CharacterScriptedMovement m = c.AddComponent<CharacterScriptedMovement>();
		// Starting a scripted move turns off LookPlayer and zeroes the model's local offset.
		m.OnSetScriptedMovement(c.transform, new GameObject("Spot").transform);
		Assert.False(c.GetComponent<LookPlayer>().enabled || h.localPosition != Vector3.zero);

		EngineHost.Step();
		Quaternion kEnd = Quaternion.Euler(0, 180, 0);
		// An eased move to x = 4 lasting 2 s: at 0.5 s x is between 0.5 and 0.7, the character
		// faces +x and no animation plays; at 2.1 s it has arrived, turned to kEnd and gone idle.
		m.OnSetScriptedMovement(Vector3.right * 4, kEnd, CameraManager.EasingTypes.EaseInOut, 2, false, 0.5f, true, 0.9f, true);
		Run(0.5f);
		Assert.InRange(c.transform.position.x, 0.5f, 0.7f);
		Assert.True(c.transform.forward == Vector3.right && a.currentState == null);
		Run(1.6f);
		Assert.True(c.transform.position == Vector3.right * 4 && !m.isMoving);
		Assert.True(Quaternion.Angle(kEnd, c.transform.rotation) < 0.5f && a.currentState == "idle");

		m.OnSetScriptedMovement(Vector3.zero, kEnd, CameraManager.EasingTypes.Linear, 2, true, 0, false, 0, true);
		Run(1.0f);
		c.SendMessage("OnStopImmediately");
		Run(1.5f);
		// A linear 2 s move from x = 4 back to 0, stopped after 1 s, stays at x = 2, checked to
		// one decimal place.
		Assert.Equal(2, c.transform.position.x, 1);

		// A snap ends the move still running.
		m.OnSetScriptedMovement(Vector3.right * 4, kEnd, CameraManager.EasingTypes.Linear, 2, true, 0, false, 0, true);
		Run(0.5f);
		// No easing and zero time puts the character straight at the target.
		m.OnSetScriptedMovement(Vector3.forward, kEnd, CameraManager.EasingTypes.None, 0, true, 0, false, 0, true);
		Run(0.5f);
		Assert.True(c.transform.position == Vector3.forward && !m.isMoving);
	}

	[Fact]
	public void TextsAdaptTheirSizeAndGetMasked()
	{
		WorldScene.Build();
		// The masked font material is set on both texts, including the inactive one.
		Material pMat = UIRoot.Instance.FontMaskedMaterial = new Material();
		GameObject pPanel = new GameObject("Panel");
		UITextField[] tf = { WorldScene.Child(pPanel, "tf").AddComponent<UITextField>(), WorldScene.Child(pPanel, "off").AddComponent<UITextField>() };
		foreach (UITextField t in tf)
			t.gameObject.AddComponent<MeshRenderer>();
		tf[1].gameObject.SetActive(false);
		AdaptText a = tf[0].gameObject.AddComponent<AdaptText>();
		a.CharCount = 8;
		a.WantedSize = 20;
		pPanel.AddComponent<UITextsMasker>();
		tf[0].text = "A long title";
		EngineHost.Step();
		Assert.True(tf[0].size == 20 && pMat == tf[0].renderer.sharedMaterial && pMat == tf[1].renderer.sharedMaterial);
		tf[0].text = "Short";
		EngineHost.Step();
		// "A long title" has 12 characters, more than CharCount 8, and keeps WantedSize 20;
		// "Short" has 5 and gets 20 × 8 / 5 = 32.
		Assert.Equal(32, tf[0].size);
	}

	[Fact]
	public void TheSwipeArrowTurnsAndReplaysInUITime()
	{
		WorldScene.Build();
		GameObject g = new GameObject("SwipeArrow");
		g.SetActive(false);
		UISwipeArrow u = g.AddComponent<UISwipeArrow>();
		(u.arrowAnim = g.AddComponent<Animation>()).AddClip(new AnimationClip { length = 0.5f }, "ArrowSwipeEffect");
		// Expected z rotations, listed by the numeric value of the attack type.
		float[] z = { 0, 180, -90, 90, -45, -135, 45, 135 };
		for (int i = 0; i < 8; i++)
		{
			u.SetSwipeArrow((PlayerFightLogic.PlayerAttackTypes)i);
			Assert.True(Quaternion.Angle(Quaternion.Euler(0, 0, z[i]), g.transform.rotation) < 0.1f);
		}
		// With the master time paused, the arrow's clip still advances 0.3 s in 0.3 s, and past
		// its 0.5 s length it starts over, so its time drops below 0.2.
		TimeManager.Instance.MasterSource.IsPaused = true;
		g.SetActive(true);
		AnimationState s = u.arrowAnim["ArrowSwipeEffect"];
		Run(0.3f);
		Assert.InRange(s.time, 0.3f, 0.34f);
		Run(0.3f);
		Assert.True(s.enabled && s.time < 0.2f);
	}
}
