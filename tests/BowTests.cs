/*
 * Tests what arrows do to targets: sticking, bouncing, exploding and smashing on bubbles. It also
 * tests barrels, jars, bats and mosquitoes paying gold or gems, counting achievements and quest
 * steps, then regrowing or respawning. Each test builds a WorldScene with a Bow quest through
 * Scene, makes arrows through Shoot and targets through Target or Add. It then either runs the
 * host clock so flight and scripts meet, or sends OnTriggerEnter and OnCollisionEnter by hand.
 * Results are read from GameData, AchievementsManager, the Bow quest and the last sound played.
 */
using UnityEngine;
using Xunit;

public class BowTests
{
	/// <summary>
	/// Arrows for hand-delivered hits start 100 up, away from every target, so only the sent
	/// message reaches one.
	/// </summary>
	static readonly Vector3 Far = Vector3.up * 100;
	/// <summary>
	/// QuestSteps finds a step by its index in this array, so the order must match the quest's
	/// steps.
	/// </summary>
	static readonly string[] Quests = { "BrokeBarrel", "BrokeJar", "FlameBat", "Mosquito", "BlueMosquito" };

	static WorldScene Scene()
	{
		WorldScene s = WorldScene.Build();
		GameObject qs = new GameObject();
		// Names starting with Broke count GenericTaskDone events and the rest count KilledEnemy.
		// Required is 99, so the counts checked here never reach it.
		WorldScene.Child(qs, "Bow").AddComponent<Quest>().Steps = System.Array.ConvertAll(Quests, t => new QuestStep { EventName = t.StartsWith("Broke") ? "GenericTaskDone" : "KilledEnemy", Target = t, Required = 99 });
		qs.AddComponent<QuestManager>();
		return s;
	}

	static int Steps(string k) => AchievementsManager.Instance.GetSteps(k);
	static int QuestSteps(string t) => GameObject.Find("Bow").GetComponent<Quest>().GetStepCount(System.Array.IndexOf(Quests, t));
	/// <summary>
	/// The name of the last clip the sound source played, taken with an index from the end.
	/// </summary>
	static string Sound() => GameAudioManager.Instance.SoundSource.Played[^1].name;

	// As the bow shoots: instantiated under a launcher facing +z.
	static Arrow Shoot(Vector3 from, Arrow.ArrowTypes type = Arrow.ArrowTypes.Normal)
	{
		GameObject p = EngineHost.Prefab("Arrow");
		// Gravity is off on the body, so the stub's Integrate moves the arrow only by its
		// velocity.
		p.AddComponent<Rigidbody>().useGravity = false;
		p.AddComponent<SphereCollider>().radius = 0.1f;
		Arrow a = p.AddComponent<Arrow>();
		a.ArrowType = type;
		a.ArrowExplosionPrefab = EngineHost.Prefab("Boom");
		WorldScene.Child(p, "gfx/trail");
		a = Object.Instantiate(a, from, Quaternion.identity);
		// Parenting to a fresh object gives the arrow a launcher, which a stuck arrow leaves for
		// the wall in the first test.
		a.transform.parent = new GameObject().transform;
		return a;
	}

	// The host delivers an arrow's trigger entry as the physics engine would.
	static void Hit(Component target, Arrow.ArrowTypes type = 0) => target.SendMessage("OnTriggerEnter", Shoot(Far, type).collider);

	static Collider Target(Vector3 pos, float r, int layer, string tag)
	{
		// Named and tagged alike, so lookups by name and checks by tag both find it; its layer
		// decides which layer masks include it.
		SphereCollider c = new GameObject(tag) { layer = layer, tag = tag }.AddComponent<SphereCollider>();
		c.transform.position = pos;
		c.radius = r;
		return c;
	}

	// A target prefab with its model, set up, then placed by Instantiate (which wakes it).
	static T Add<T>(string model = "gfx") where T : MonoBehaviour
	{
		GameObject p = EngineHost.Prefab("Prop");
		WorldScene.Child(p, model);
		// Kinematic, so the stub's Integrate never moves the target.
		p.AddComponent<Rigidbody>().isKinematic = true;
		p.AddComponent<CapsuleCollider>();
		p.AddComponent<SphereCollider>();
		p.AddComponent<ArrowTarget>();
		return p.AddComponent<T>();
	}

	static void Spawner(Component prefab, float x, bool challenge = false)
	{
		EnemySpawner s = new GameObject().AddComponent<EnemySpawner>();
		s.transform.position = new Vector3(x, 5, 10);
		s.EnemyPrefab = prefab.gameObject;
		// Spawners sit at (x, 5, 10) and respawn after 2 seconds, which the bat and mosquito tests
		// wait out.
		s.RespawnTime = 2;
		s.UsedInBowChallenge = challenge;
	}

	[Fact]
	public void ArrowsFlySagStickBounceOffRocksOrExplode()
	{
		WorldScene s = Scene();
		// A wood sphere of radius 2 at z 10 has its near surface at z 8.
		Collider wall = Target(new Vector3(0, 0, 10), 2, 11, "Wood");
		Arrow a = Shoot(Vector3.zero);
		EngineHost.Run(0.1f);
		// 7.5 units in 0.1 s is a speed of 75. The arrow has also sagged below 0 and has not yet
		// hit. One more step carries it past z 8, so it sticks and is reparented to the wall.
		Assert.Equal(7.5f, a.transform.position.z, 2);
		Assert.True(a.transform.position.y < 0 && !a.Used);
		EngineHost.Step();
		Assert.Equal(wall.transform, a.transform.parent);
		Assert.Equal("arrow_wood", Sound());
		Assert.NotNull(GameObject.Find("WoodPuff(Clone)"));

		a = Shoot(Far);
		// A rock makes the arrow bounce back, so a second later it is behind the origin and lower.
		a.SendMessage("OnCollisionEnter", new Collision(Target(Vector3.zero, 1, 11, "Rock")));
		Assert.Equal("arrow_rock", Sound());
		EngineHost.Run(1);
		Assert.True(a.transform.position.z < 0 && a.transform.position.y < 100);

		Vector3 cam = s.Camera.transform.position;
		a = Shoot(Far, Arrow.ArrowTypes.Explosive);
		// An explosive arrow is destroyed one step later, leaves a Boom clone and shakes the
		// camera off its saved position.
		a.SendMessage("OnCollisionEnter", new Collision(Target(Vector3.zero, 1, 11, "Dirt")));
		Assert.StartsWith("explosive_arrow", Sound());
		EngineHost.Step();
		Assert.True(a == null && GameObject.Find("Boom(Clone)") != null);
		Assert.NotEqual(cam, s.Camera.transform.position);
	}

	[Fact]
	public void BubblesSmashArrowsAdvisingOnceExceptInAChallenge()
	{
		Scene();
		DialogsManager dm = DialogsManager.Instance;
		Dialog d = WorldScene.Child(dm.gameObject, "ProtectiveBubbleDialog").AddComponent<Dialog>();
		d.DialogType = Dialog.DialogTypes.STORY;
		// At 75 units per second the arrow reaches the bubble's near side at z 8 after about 0.107
		// s, inside the 4/30 s run.
		Target(new Vector3(0, 0, 10), 2, 12, "Bubble").gameObject.AddComponent<ProtectiveArrowBubble>();

		Arrow a = Shoot(Vector3.zero);
		EngineHost.Run(4 / 30.0f);
		Assert.True(a == null && GameObject.Find("ProtectiveBubbleFXSmash(Clone)") != null);
		// The advice dialog shows on the first smash only. After CurrentDialog is cleared, the
		// second smash leaves it null.
		Assert.Equal(d, dm.CurrentDialog);

		dm.CurrentDialog = null;
		a = Shoot(Vector3.zero);
		EngineHost.Run(4 / 30.0f);
		Assert.True(a == null && dm.CurrentDialog == null);

		BowChallengesManager.Instance.IsInChallenge = true;
		a = Shoot(Vector3.zero);
		// In a challenge the bubble lets arrows through: 5/30 s at 75 carries one to 12.5, past
		// the sphere's far side at 12.
		EngineHost.Run(5 / 30.0f);
		Assert.True(a.transform.position.z > 12 && !a.Used);
	}

	[Fact]
	public void BarrelsPayTheMultipliedPrizeOnceAndRegrowAwayFromThePlayer()
	{
		WorldScene s = Scene();
		// With the doubler on, Gold must equal ApplyCoinsMultiplier of the prize, not the prize
		// itself.
		GameData.ActivateCoinsDoubler();
		BarrelTarget[] b = new BarrelTarget[3];
		for (int i = 0; i < 3; i++)
		{
			BarrelTarget p = Add<BarrelTarget>("battlefield_barrel");
			p.DestroyedPrefab = EngineHost.Prefab("BrokenBarrel");
			// Barrel 0 regrows, barrel 1 regrows but is a challenge target, and barrel 2 never
			// regrows.
			p.respawnable = i < 2;
			p.GetComponent<ArrowTarget>().UsedInBowChallenge = i == 1;
			b[i] = Object.Instantiate(p, new Vector3(i * 5, 0, 10), Quaternion.identity);
		}
		Hit(b[0]);
		Assert.InRange(b[0].coinsPrize, 10, 15);
		Assert.Equal(GameData.ApplyCoinsMultiplier(b[0].coinsPrize), GameData.Gold);
		Assert.Equal(1, QuestSteps("BrokeBarrel"));

		Hit(b[1]);
		Hit(b[2]);
		// All three count for the achievement, but the challenge barrel adds no quest step, so the
		// quest shows 2.
		Assert.Equal(3, Steps("DestroyWithBow"));
		Assert.Equal(2, QuestSteps("BrokeBarrel"));
		// After 181 seconds, the barrel that does not regrow is gone and the challenge one is
		// inactive. Barrel 0 still waits with its collider off while the player is near. Moving
		// the player 100 back lets one step restore it, with Hit cleared.
		EngineHost.Run(181, 1);
		Assert.True(b[2] == null && !b[1].gameObject.activeSelf && !b[0].collider.enabled);
		s.Player.transform.position = Vector3.forward * -100;
		EngineHost.Step(1);
		Assert.True(b[0].collider.enabled && !b[0].GetComponent<ArrowTarget>().Hit);
	}

	[Fact]
	public void JarsPayAGemByTheOddsOrCoinsOnceWhileHitAndRegrow()
	{
		Scene();
		Random.seed = 1;
		Jar p = Add<Jar>("jar");
		p.DestroyedJarPrefab = EngineHost.Prefab("BrokenJar");
		p.DestroyedJarPrefab.AddComponent<DestroyedJar>();
		WorldScene.Child(p.DestroyedJarPrefab, "jar_broke/piece").AddComponent<Rigidbody>();
		Jar[] j = new Jar[60];
		for (int i = 0; i < j.Length; i++)
			j[i] = Object.Instantiate(p, new Vector3(i, 0, 10), Quaternion.identity);
		j[0].respawnable = false;
		Collider a = Shoot(Far).collider;
		// Each of the 60 jars is hit twice. The second entry must pay and count nothing, so
		// achievement and quest both show 60.
		for (int n = 0; n < 120; n++)
			j[n % 60].SendMessage("OnTriggerEnter", a);
		int gems = GameData.Gems;
		Assert.InRange(gems, 1, 10);
		// Each jar pays either a gem or coins. With 1 to 10 gems, the other jars pay between 1 and
		// 4 gold each.
		Assert.InRange(GameData.Gold, 60 - gems, 4 * (60 - gems));
		Assert.Equal(60, Steps("DestroyWithBow"));
		Assert.Equal(60, QuestSteps("BrokeJar"));

		EngineHost.Step();
		// One step after breaking, the broken jar's pieces have a velocity; five seconds later no
		// broken jar remains.
		Assert.NotEqual(Vector3.zero, GameObject.Find("piece").GetComponent<Rigidbody>().velocity);
		EngineHost.Run(5);
		Assert.Null(Object.FindObjectOfType<DestroyedJar>());
		// j[0] does not regrow and stays inactive. j[1] waits with its collider off until 241 more
		// seconds have run.
		Assert.False(j[0].gameObject.activeSelf || j[1].collider.enabled);
		EngineHost.Run(241, 1);
		Assert.True(j[1].collider.enabled && !j[1].GetComponent<ArrowTarget>().Hit);
	}

	[Fact]
	public void BatsFallToTheGroundAndTheirSpawnerSendsAnother()
	{
		Scene();
		// A sphere of radius 50 centred at y -50 puts the ground's top at y 0 on layer 11,
		// matching GroundLayer 1 << 11.
		Target(new Vector3(0, -50, 10), 50, 11, "Ground");
		BatTarget p = Add<BatTarget>();
		p.Anim = p.gameObject.AddComponent<Animator>();
		p.BatID = Character.ID.FlameBat;
		p.GroundLayer = 1 << 11;
		p.Wander = true;
		p.WanderSpeed = p.WanderFrequency = p.WanderRadius = 1;
		Spawner(p, 0);
		Spawner(p, 5, true);
		EngineHost.Run(2);
		BatTarget[] b = Object.FindObjectsOfType<BatTarget>();
		// The first spawner's bat is expected to have wandered from its spawn point after 2
		// seconds, but by less than 1.8 units.
		Assert.InRange(Vector3.Distance(b[0].transform.position, new Vector3(0, 5, 10)), 0.01f, 1.8f);

		Random.seed = 1;
		Hit(b[0], Arrow.ArrowTypes.Explosive);
		int gold = GameData.Gold;
		// b[1] is made a challenge target by hand. Its kill then pays no gold and adds no quest
		// step, yet it still counts for KillBats.
		b[1].GetComponent<ArrowTarget>().UsedInBowChallenge = true;
		Hit(b[1]);
		Assert.True(gold > 0 && GameData.Gold == gold);
		Assert.Equal(2, Steps("KillBats"));
		Assert.Equal(1, Steps("KillFlameBatsExplosiveArrow"));
		Assert.Equal(1, QuestSteps("FlameBat"));

		// Shot bats fall to the ground and are gone within 1.5 s. A second later each spawner,
		// with RespawnTime 2, has sent a new one.
		EngineHost.Run(1.5f);
		Assert.Equal("bat_ground", Sound());
		Assert.True(b[0] == null && b[1] == null);
		EngineHost.Run(1);
		Assert.Equal(2, Object.FindObjectsOfType<BatTarget>().Length);
	}

	[Fact]
	public void MosquitoesRespawnAndABlueOneStaysGoneAfterALoad()
	{
		Scene();
		Mosquito p = Add<Mosquito>();
		p.Anim = p.gameObject.AddComponent<Animator>();
		Spawner(p, 0);
		// One step lets the spawner make its first mosquito.
		EngineHost.Step();
		Mosquito m = Object.FindObjectOfType<Mosquito>();
		Random.seed = 1;
		Hit(m);
		Assert.True(GameData.Gold > 0);
		Assert.Equal(1, Steps("KillMosquitos"));
		Assert.Equal(1, QuestSteps("Mosquito"));
		// 2.1 s outlasts the 2-second respawn, so the killed mosquito has been replaced.
		EngineHost.Run(2.1f);
		Assert.True(m == null && Object.FindObjectOfType<Mosquito>() != null);

		Hit(BlueOne());
		Assert.Equal(1, GameData.Gems);
		Assert.Equal(1, Steps("KillBlueMosquitos"));
		Assert.Equal(1, QuestSteps("BlueMosquito"));
		EngineHost.ClearScene();
		// After the scene is cleared, a new blue mosquito removes itself on its first step, so its
		// kill is remembered past a load.
		Assert.True(BlueOne() == null);
	}

	static BlueMosquito BlueOne()
	{
		BlueMosquito b = Add<BlueMosquito>();
		b.Anim = b.gameObject.AddComponent<Animator>();
		// GFXModel is the gfx child that Add made.
		b.GFXModel = b.transform.GetChild(0).gameObject;
		b = Object.Instantiate(b);
		EngineHost.Step();
		return b;
	}
}
