/*
 * Exercises the wandering and fleeing creatures, the state machine they run on and a palm fall
 * effect. A creature is built inactive, with a child model holding the Animator, and is activated
 * only after the caller has set its fields, so its start-up code sees them all. Quests wires
 * one-step quests under a new QuestManager, and Done reads how far one of them has advanced; the
 * fishing tests reuse both. Time moves with EngineHost.Step and Run, and StepWhile waits for a
 * state to change, with a cap on the number of frames.
 */
using System.Linq;
using DALTETEC.Core;
using UnityEngine;
using Xunit;
using S = Critter.States;

public class CreaturesTests
{
	/// <summary>
	/// Every creature is placed here, and distances and respawn positions are measured from it.
	/// </summary>
	static readonly Vector3 Spot = Vector3.forward * 10.0f;

	// One-step quests under a new quest manager, named by target ("Event:Target" or a task).
	internal static void Quests(params string[] astrSteps)
	{
		GameObject pQuests = new GameObject("Quests");
		foreach (string s in astrSteps)
		{
			// "ScareRabbit" becomes event GenericTaskDone with target ScareRabbit, and
			// "CatchFish:RiverTuna" splits into event CatchFish with target RiverTuna; the child
			// is named after the target, which is how Done finds it.
			string[] a = ((s.Contains(":") ? "" : "GenericTaskDone:") + s).Split(':');
			// Required is 9, so the counts the tests expect, 0 or 1, stay below it.
			WorldScene.Child(pQuests, a[1]).AddComponent<Quest>().Steps = new[] { new QuestStep { EventName = a[0], Target = a[1], Required = 9 } };
		}
		pQuests.AddComponent<QuestManager>();
	}
	internal static int Done(string strQuest) => GameObject.Find(strQuest).GetComponent<Quest>().GetStepCount(0);
	/// <summary>
	/// Stops as soon as f turns false, or after 600 frames if it never does, so a stuck state ends
	/// in a failed assert rather than a hang.
	/// </summary>
	static void StepWhile(System.Func<bool> f) { for (int i = 0; i < 600 && f(); i++) EngineHost.Step(); }

	// A creature as the scene places one, its model (with the animator) below it.
	static T Add<T>(string strName, System.Action<T, GameObject> fSet) where T : Component
	{
		GameObject pGo = new GameObject(strName), pMdl = new GameObject("mdl");
		// Components added while the object is inactive start only when it is activated, after
		// fSet has filled them in.
		pGo.SetActive(false);
		pGo.transform.position = Spot;
		pMdl.transform.parent = pGo.transform;
		pMdl.AddComponent<Animator>();
		fSet(pGo.AddComponent<T>(), pMdl);
		pGo.SetActive(true);
		return pGo.GetComponent<T>();
	}

	// With a body (no gravity), a collider to tap and its 3D run sound.
	static Critter AddCritter(string strName, float fEscapeDelay = 1.0f) => Add<Critter>(strName, (c, m) =>
	{
		// With gravity off, the critter stays at Spot's height while it runs.
		c.gameObject.AddComponent<Rigidbody>().useGravity = false;
		c.gameObject.AddComponent<SphereCollider>();
		c.gameObject.AddComponent<AudioSource>();
		c.gameObject.AddComponent<FireToadSound>().runAudioClip = new AudioClip();
		c.gfxMdl = m; c.SPEED = 3.0f; c.AddPuff = true; c.EscapeDelay = fEscapeDelay;
		// The escape and mold sounds are empty, so only the run sound can play.
		c.runSound = "run"; c.isRunSound3D = true; c.runSoundDelay = 0.5f; c.escapeSound = c.moldSound = "";
	});

	[Fact]
	public void ACritterRunsAroundItsSpotAndStopsFarAway()
	{
		WorldScene pScene = WorldScene.Build();
		Critter c = AddCritter("FireToad");
		StepWhile(() => c.State == S.IDLE);
		Assert.False(c.audio.isPlaying);
		// runSoundDelay is 0.5, so the run sound is silent when the run starts and playing 0.55 s
		// later.
		EngineHost.Run(0.55f);
		Assert.True(c.audio.isPlaying);
		StepWhile(() => c.State == S.RUN);
		Assert.Equal(S.IDLE, c.State);
		// The run ends away from the spot, but within 5 units of it.
		Assert.InRange((c.transform.position - Spot).magnitude, 0.1f, 5.0f);

		// 71 units away, the critter's model is hidden while its state stays IDLE.
		pScene.Player.transform.position = Spot + Vector3.forward * 71.0f;
		EngineHost.Run(10.0f);
		Assert.False(c.gfxMdl.activeSelf);
		Assert.Equal(S.IDLE, c.State);
	}

	[Fact]
	public void ATappedCritterEscapesAndComesBack()
	{
		WorldScene pScene = WorldScene.Build();
		Quests("ScareRabbit");
		// The escape delay is 10 s, against 1 s by default.
		Critter c = AddCritter("Rabbit", 10.0f);
		pScene.Touch(Spot);
		EngineHost.Step();
		// Past the 3-8 s action timer: the escape is not left for a run.
		EngineHost.Run(9.8f);
		Assert.Equal(S.ESCAPE, c.State);
		Assert.Equal(0, AchievementsManager.Instance.GetSteps("ScareRabbits"));

		// At 10.1 s the escape has ended and counted once, for both the achievement and the quest,
		// and the puff, collect and mold prefabs have been spawned.
		EngineHost.Run(0.3f);
		Assert.Equal(1, AchievementsManager.Instance.GetSteps("ScareRabbits"));
		Assert.Equal(1, Done("ScareRabbit"));
		Assert.All(new[] { "Puff", "Collect", "Mold" }, s => Assert.NotNull(GameObject.Find(s + "(Clone)")));
		// The model is still hidden after 179 s more and is shown again within the following
		// second.
		EngineHost.Run(179.0f, 0.5f);
		Assert.False(c.gfxMdl.activeSelf);
		EngineHost.Run(1.0f, 0.5f);
		Assert.True(c.gfxMdl.activeSelf);
	}

	[Theory]
	[InlineData("FireToad", "ScareFireToad")]
	[InlineData("Paguro", "ScareCrabs")]
	public void ACloseCritterEscapesForTheQuestOfItsName(string strName, string strQuest)
	{
		WorldScene pScene = WorldScene.Build();
		string[] astrQuests = { "ScareRabbit", "ScareFireToad", "ScareCrabs" };
		Quests(astrQuests);
		AddCritter(strName);
		// Standing 1.9 units away scares the critter, and 1.1 s passes its 1 s escape delay; only
		// the quest picked by the critter's name moves, so Paguro counts for ScareCrabs.
		pScene.Player.transform.position = Spot + Vector3.right * 1.9f;
		EngineHost.Run(1.1f);
		Assert.All(astrQuests, s => Assert.Equal(s == strQuest ? 1 : 0, Done(s)));
	}

	[Fact]
	public void EscapeJustOnIdleWaitsForTheRunToEnd()
	{
		WorldScene.Build();
		Critter c = AddCritter("Crab");
		c.escapeJustOnIdle = true;
		StepWhile(() => c.State != S.RUN);
		// With escapeJustOnIdle, a tap during a run leaves the run going, and the escape starts
		// only when the run ends.
		c.SendMessage("OnTap");
		Assert.Equal(S.RUN, c.State);
		StepWhile(() => c.State == S.RUN);
		Assert.Equal(S.ESCAPE, c.State);
	}

	[Fact]
	public void StateRunsOldExitThenNewEnterEvenForTheSame()
	{
		var kLog = new System.Collections.Generic.List<string>();
		// TotalTime is the time passed to each enter handler, which is why the log reads inIDLE2
		// and inRUN2.
		var fsm = new FSMObject<WorldPlayer, S> { timeSource = new TimeSource { TotalTime = 2.0f } };
		foreach (S e in new[] { S.IDLE, S.RUN })
			fsm.AddState(e, (p, t) => kLog.Add("in" + e + t), (p, t) => kLog.Add("do" + e), (p, t) => kLog.Add("out" + e));
		fsm.State = S.IDLE;
		fsm.State = S.RUN;
		// Setting the current state again still runs its exit and then its enter; Update runs only
		// the do handler of the current state.
		fsm.State = S.RUN;
		fsm.Update();
		Assert.Equal(new[] { "inIDLE2", "outIDLE", "inRUN2", "outRUN", "inRUN2", "doRUN" }, kLog);
	}

	[Theory]
	[InlineData("Crow", "ScareCrow", "crow_voice crow_flight")]
	[InlineData("Seagull", "ScareCrabs", "seagull_single")]
	public void ACrowFliesFromThePlayerAndComesBack(string strName, string strQuest, string strSounds)
	{
		WorldScene pScene = WorldScene.Build();
		Quests("ScareCrow", "ScareCrabs");
		GameObject pGo = Add<Crow>(strName, (c, m) => { c.gfxMdl = m; c.RespawnTime = 5.0f; }).gameObject;
		pGo.SendMessage("OnTriggerEnter", pScene.Player.GetComponent<Collider>());
		// TrimEnd drops a trailing 1 or 2, so numbered variants of a clip compare under one name.
		Assert.Equal(strSounds, string.Join(" ", GameAudioManager.Instance.SoundSource.Played.Select(c => c.name.TrimEnd('1', '2'))));
		Assert.Equal(1, Done(strQuest));
		// Times from the trigger: above 1 unit high after 1 s, hidden at 6.1 s, still hidden at
		// 10.9 s and back at Spot at 16.2 s, with RespawnTime set to 5.
		EngineHost.Run(1.0f);
		Assert.True(pGo.transform.position.y > 1.0f);
		EngineHost.Run(5.1f);
		Assert.False(pGo.activeSelf);
		EngineHost.Run(4.8f);
		Assert.False(pGo.activeSelf);
		EngineHost.Run(5.3f);
		Assert.Equal(Spot, pGo.transform.position);
	}

	[Fact]
	public void ABirdSwitchesFlightAndChirpsWhileShown()
	{
		WorldScene.Build();
		Bird b = Add<Bird>("Bird", (x, m) => { x.gfxMdl = m; x.BirdSoundFrequency = 6.0f; x.gameObject.AddComponent<AudioSource>().clip = new AudioClip(); });
		Animator pAnim = b.GetComponentInChildren<Animator>();
		AudioSource pAudio = b.GetComponent<AudioSource>();
		int[] aiChirps = new int[2];
		int iSwitches = 0;
		for (int i = 0; i < 1800; i++)
		{
			bool bWas = pAudio.isPlaying;
			string strWas = pAnim.currentState;
			b.gfxMdl.SetActive(i < 1200);
			EngineHost.Step();
			// Index i / 1200 is 0 while the model is shown and 1 after; only a rise of isPlaying
			// counts, so each chirp is counted once.
			aiChirps[i / 1200] += !bWas && pAudio.isPlaying ? 1 : 0;
			// Each change of the animator's state counts as one flight switch.
			iSwitches += strWas != pAnim.currentState ? 1 : 0;
		}
		// 40 s shown, then 20 s hidden.
		Assert.InRange(aiChirps[0], 3, 6);
		Assert.Equal(0, aiChirps[1]);
		Assert.InRange(iSwitches, 4, 20);
	}

	[Fact]
	public void APalmFallPuffsAlongTheTrunkAndShakes()
	{
		Camera pCam = WorldScene.Build().Camera;
		AnimEvents pPalm = new GameObject("Palm").AddComponent<AnimEvents>();
		// Clones of this prefab are named "Fx(Clone)", which is what fPuffs looks for.
		pPalm.FX_PalmFall = EngineHost.Prefab("Fx");
		pPalm.FallPosition = pPalm.transform;
		pPalm.FallPosition.position = Vector3.up;
		Vector3 kCam = pCam.transform.position;
		pPalm.SendMessage("AddPalmFallPuff");
		EngineHost.Step();
		// The camera has moved after a single frame, so the fall shakes it.
		Assert.NotEqual(kCam, pCam.transform.position);
		System.Func<float[]> fPuffs = () => Object.FindObjectsOfType<Transform>().Where(t => t.name == "Fx(Clone)").Select(t => t.position.y).ToArray();
		// With the fall position at y = 1, five puffs come out 0.5 apart, from y = 0 to y = 2.
		Assert.Equal(new[] { 0.0f, 0.5f, 1.0f, 1.5f, 2.0f }, fPuffs().OrderBy(y => y));
		EngineHost.Run(4.0f);
		// Within 4 s every puff is gone.
		Assert.Empty(fPuffs());
	}
}
