/*
 * Drives a built world scene through the engine host to check beetle tapping, rewards and respawn,
 * the coins multiplier, the mapping from swipes to attacks and a particle sorting helper. Each
 * test builds its own scene, or resets the host, and the asserts count from zero, so every build
 * is expected to start the game's static data and achievements empty. Objects are added first and
 * one EngineHost.Step runs before any input so their start-up code has run. Time then moves a
 * frame at a time with Step or by seconds with Run, and the asserts read the static game state and
 * the audio log.
 */
using UnityEngine;
using Xunit;

public class CoreTests
{
	/// <summary>
	/// One point serves to place the beetle, to touch it and to check that it respawns where it
	/// started.
	/// </summary>
	static readonly Vector3 BeetlePos = new Vector3(0.0f, 1.0f, 4.0f);

	[Fact]
	public void TappingABeetlePaysAndCountsThenItRespawns()
	{
		WorldScene pScene = WorldScene.Build();
		// The second argument is the respawn delay: 10 s here, while the no-respawn test passes 0.
		GameObject pBeetle = pScene.AddBeetle(BeetlePos, 10.0f);
		EngineHost.Step();

		pScene.Touch(BeetlePos);
		EngineHost.Step();

		Assert.True(pBeetle.GetComponent<Beatle>().Tapped);
		// A tap pays either coins or a single gem, and the third sound in the audio log below
		// follows that choice.
		Assert.True(GameData.Gold > 0 || GameData.Gems == 1);
		Assert.InRange(GameData.Exp, 3, 5);
		Assert.Equal(1, AchievementsManager.Instance.GetSteps("ScareBeetles"));
		Assert.Equal(1, GameObject.Find("ScareTheBeetles").GetComponent<Quest>().GetStepCount(0));
		Assert.Contains("increment ScareBeetles 1", PlayGameServices.Requests);
		Assert.Equal(new[] { "fire_wham", "beetle", GameData.Gems == 1 ? "get_diamond" : "money_rocks" }, GameAudioManager.Instance.SoundSource.Played.ConvertAll(c => c.name));

		// 6.2 s after the tap the beetle is inactive, and the achievement is still at 1, so hiding
		// it counts nothing more.
		EngineHost.Run(6.2f);
		Assert.False(pBeetle.activeSelf);
		Assert.Equal(1, AchievementsManager.Instance.GetSteps("ScareBeetles"));

		// 16.2 s after the tap it is active again, untapped and back at its first position.
		EngineHost.Run(10.0f);
		Assert.True(pBeetle.activeSelf);
		Assert.False(pBeetle.GetComponent<Beatle>().Tapped);
		Assert.Equal(BeetlePos, pBeetle.transform.position);
	}

	[Fact]
	public void ABeetleWithoutRespawnGoesAwayAfterSixSeconds()
	{
		WorldScene pScene = WorldScene.Build();
		GameObject pBeetle = pScene.AddBeetle(BeetlePos, 0.0f);
		EngineHost.Step();
		pBeetle.SendMessage("OnTap");
		// A second tap must pay nothing: experience stays in the same 3 to 5 range as for one tap.
		pBeetle.SendMessage("OnTap");
		Assert.InRange(GameData.Exp, 3, 5);

		// At 5.5 s the beetle still exists and has risen; by 6.5 s it is destroyed, which Unity's
		// == null reports.
		EngineHost.Run(5.5f);
		Assert.True(pBeetle != null);
		Assert.True(pBeetle.transform.position.y > BeetlePos.y);
		EngineHost.Run(1.0f);
		Assert.True(pBeetle == null);
	}

	[Fact]
	public void BeetleGemsComeByTheConfigOddsUpToTheDailyCap()
	{
		WorldScene pScene = WorldScene.Build();
		// A fixed seed makes the gem draws repeat from run to run.
		Random.seed = 3;
		for (int i = 0; i < 100; i++)
			pScene.AddBeetle(BeetlePos + Vector3.right * i * 0.01f, 0.0f);
		EngineHost.Step();
		foreach (Beatle pBeetle in Object.FindObjectsOfType<Beatle>())
			pBeetle.SendMessage("OnTap");

		// One in Gem_Finding_Probability_Tapping (20): about 5 gems in 100 taps, coins otherwise.
		Assert.InRange(GameData.Gems, 1, 12);
		// Each coin tap pays 2 to 3 gold; with 5 gems the bounds are 2 × 95 = 190 and 3 × 95 =
		// 285.
		Assert.InRange(GameData.Gold, 2 * (100 - GameData.Gems), 3 * (100 - GameData.Gems));
		Assert.Equal(GameData.Gems, AchievementsManager.Instance.GetSteps("TapTapGem"));

		// Every true answer uses up one of the 10 daily gems: with 5 gems found, 5 more calls
		// return true and the next returns false.
		for (int i = GameData.Gems; i < 10; i++)
			Assert.True(GameData.CheckCanWinBigMold());
		Assert.False(GameData.CheckCanWinBigMold());
	}

	[Fact]
	public void CoinsMultiplierAddsTheDoublerPercentOnlyWithTheDoubler()
	{
		WorldScene.Build();
		Assert.Equal(3, GameData.ApplyCoinsMultiplier(3));
		GameData.ActivateCoinsDoubler();
		// With the doubler, 3 coins become 5, so the result is still a whole count.
		Assert.Equal(5, GameData.ApplyCoinsMultiplier(3));
	}

	// Five moves of kStep, then five of kTurn, in one stroke.
	static void Swipe(Vector2 kStep, Vector2 kTurn = default)
	{
		Vector2 kPos = new Vector2(640.0f, 400.0f);
		EngineHost.SetTouches(new Touch { fingerId = 0, phase = TouchPhase.Began, position = kPos });
		EngineHost.Step();
		for (int i = 0; i < 10; i++)
		{
			kPos += i < 5 ? kStep : kTurn;
			EngineHost.SetTouches(new Touch { fingerId = 0, phase = TouchPhase.Moved, position = kPos });
			EngineHost.Step();
		}
		EngineHost.SetTouches(new Touch { fingerId = 0, phase = TouchPhase.Ended, position = kPos });
		EngineHost.Step();
	}

	[Fact]
	public void SwipesBecomeThePlayersAttacksAndReachTheBattle()
	{
		WorldScene pScene = WorldScene.Build();
		BattleData pBattle = new GameObject("Battle").AddComponent<BattleData>();
		// Links the player to this battle, so swipes are passed on to it.
		pScene.Player.SendMessage("OnInitBattle", pBattle);
		PlayerFightLogic pFight = pScene.Player.GetComponent<PlayerFightLogic>();

		Swipe(new Vector2(20.0f, 0.0f));
		Assert.Equal(PlayerFightLogic.PlayerAttackTypes.leftToRight, pFight.CurrentAttack);
		Assert.Equal(PlayerInputs.SwipeDirections.Right, pBattle.LastSwipe);

		Swipe(new Vector2(0.0f, 20.0f));
		Assert.Equal(PlayerFightLogic.PlayerAttackTypes.downUp, pFight.CurrentAttack);
		// Two strokes give two attacks and two swipes reported to the battle.
		Assert.Equal(2, pFight.AttackCount);
		Assert.Equal(2, pBattle.SwipeCount);

		// A stroke that turns after its swipe fired sends no second swipe.
		Swipe(new Vector2(20.0f, 0.0f), new Vector2(0.0f, 20.0f));
		Assert.Equal(PlayerFightLogic.PlayerAttackTypes.leftToRight, pFight.CurrentAttack);
		Assert.Equal(3, pBattle.SwipeCount);
	}

	/// <summary>
	/// The boundaries lie between the shown pairs: about 15.6° and 16.7° from horizontal for (20,
	/// 5.6) and (20, 6), and about 20.6° and 21.1° from vertical for (-7.5, 20) and (-7.7, 20).
	/// </summary>
	[Theory]
	[InlineData(20.0f, 5.6f, PlayerFightLogic.PlayerAttackTypes.leftToRight)]
	[InlineData(20.0f, 6.0f, PlayerFightLogic.PlayerAttackTypes.leftToUp)]
	[InlineData(-7.5f, 20.0f, PlayerFightLogic.PlayerAttackTypes.downUp)]
	[InlineData(-7.7f, 20.0f, PlayerFightLogic.PlayerAttackTypes.rightToUp)]
	public void SwipeDirectionFollowsTheAngleThresholds(float fX, float fY, PlayerFightLogic.PlayerAttackTypes eAttack)
	{
		WorldScene pScene = WorldScene.Build();
		Swipe(new Vector2(fX, fY));
		Assert.Equal(eAttack, pScene.Player.GetComponent<PlayerFightLogic>().CurrentAttack);
		// Whatever the angle, one stroke gives exactly one attack.
		Assert.Equal(1, pScene.Player.GetComponent<PlayerFightLogic>().AttackCount);
	}

	[Fact]
	public void ParticleSortingOrderIsSetOnStart()
	{
		// No world is needed, so only the host is reset.
		EngineHost.Reset();
		GameObject pFx = new GameObject("Fx");
		pFx.AddComponent<ParticleSystem>();
		Renderer pRenderer = pFx.AddComponent<ParticleSystemRenderer>();
		pFx.AddComponent<ChangeParticleSystemSortingOrder>().NewSortingOrder = 7;
		// The order is still 0 right after the component is added and is 7 only after a frame, so
		// it is applied at start.
		Assert.Equal(0, pRenderer.sortingOrder);
		EngineHost.Step();
		Assert.Equal(7, pRenderer.sortingOrder);
	}
}
