/*
 * Tests that amulets, runes and emblems change pay, health, healing, static ability flags and the
 * sword and shield looks only while enabled. Most tests build a WorldScene, turn behaviours on
 * through Enable, then drive the host clock or send messages and read GameData or the player's
 * character. The graphics tests instead build a bare ArtifactsGfxManager through Gfx, whose fields
 * are filled by reflection, and call its enable and disable methods directly.
 */
using System;
using System.Reflection;
using UnityEngine;
using Xunit;
using T = Artifact.ArtifactTypes;
using S = ArtifactsGfxManager.SwordRuneType;

// Amulet and emblem statics outlive a scene: each test disables what it enables.
public class ArtifactsTests
{
	// An artifact at its second level, handed to a new behaviour, which is enabled.
	static ArtifactBehaviour Enable(ArtifactBehaviour pBehaviour, float fValue1, float fValue2 = 0.0f)
	{
		// Only the second level's first two numbers vary between tests; the first level and the
		// trailing numbers are the same everywhere.
		Artifact pArtifact = new Artifact(T.AmuletOfGold, new ArtifactLevelValues("", 1, 1, 0, 5, 10), new ArtifactLevelValues("", fValue1, fValue2, 0, 10, 20));
		pArtifact.CurrentLevel = 1;
		pBehaviour.SetArtifact(pArtifact);
		pBehaviour.EnableArtifactBehaviour();
		return pBehaviour;
	}

	[Fact]
	public void GoldWisdomAndExplorerAmuletsAddToABeetlesPayOnlyWhileEnabled()
	{
		WorldScene pScene = WorldScene.Build();
		UnityEngine.Random.seed = 1;
		ArtifactBehaviour[] apAmulets = { Enable(new AmuletOfGold(), 100), Enable(new AmuletOfWisdom(), 100), Enable(new AmuletOfTheExplorer(), 100) };
		GameObject pBeetle = pScene.AddBeetle(Vector3.forward * 4.0f, 0.0f);
		EngineHost.Step();
		pBeetle.SendMessage("OnTap");
		Assert.Equal(0, GameData.Gems);
		// With each amulet at 100, gold and explorer each add the base gold again, and wisdom and
		// explorer each add the base experience again. So a base of 2 or 3 gold gives 6 or 9, and
		// a base of 3 to 5 experience gives 9, 12 or 15.
		Assert.Contains(GameData.Gold, new[] { 6, 9 });
		Assert.Contains(GameData.Exp, new[] { 9, 12, 15 });

		foreach (ArtifactBehaviour pAmulet in apAmulets)
			pAmulet.DisableArtifactBehaviour();
		// With the amulets off, the second beetle pays only its base, measured as the change from
		// these saved totals.
		int iGold = GameData.Gold, iExp = GameData.Exp;
		pBeetle = pScene.AddBeetle(Vector3.forward * 4.0f, 0.0f);
		EngineHost.Step();
		pBeetle.SendMessage("OnTap");
		Assert.InRange(GameData.Gold - iGold, 2, 3);
		Assert.InRange(GameData.Exp - iExp, 3, 5);
	}

	[Fact]
	public void BonusesAreThePercentRoundedUpAndNoneForAZeroOrNegativeBoost()
	{
		WorldScene.Build();
		ArtifactBehaviour pGold = Enable(new AmuletOfGold(), 10), pExplorer = Enable(new AmuletOfTheExplorer(), 5);
		// As a barrel pays: 250 + 25 + 12.5 rounded up.
		GameData.AddGold(250, giveEurozionEffects: true, useBonusMultiplier: true);
		Assert.Equal(288, GameData.Gold);
		// Without the flags no bonus applies, so exactly 250 is added: 288 + 250 = 538.
		GameData.AddGold(250);
		Assert.Equal(538, GameData.Gold);
		// 10% of 7 is 0.7, rounded up to 1; 5% of 120 is exactly 6.
		Assert.Equal(1, AmuletOfGold.CalculateIncrease(7));
		Assert.Equal(6, AmuletOfTheExplorer.CalculateXpIncrease(120));

		ArtifactBehaviour pWisdom = Enable(new AmuletOfWisdom(), -10);
		// A second explorer enabled with 0 replaces the static percent set above. With wisdom at
		// -10 and explorer at 0, AddExp(100) adds exactly 100.
		pExplorer = Enable(new AmuletOfTheExplorer(), 0);
		Assert.Equal(0, AmuletOfWisdom.CalculateIncrease(100));
		Assert.Equal(0, AmuletOfTheExplorer.CalculateGoldIncrease(100));
		GameData.AddExp(100);
		Assert.Equal(100, GameData.Exp);
		pGold.DisableArtifactBehaviour();
		pWisdom.DisableArtifactBehaviour();
	}

	[Fact]
	public void AmuletOfLifeRaisesThePlayersMaxHealthWhileEnabled()
	{
		WorldScene pScene = WorldScene.Build();
		// Rank 3 gives this player 120 max health. The expected 145 means the 25.9 adds 25 points,
		// with the fraction dropped.
		GameplaysManager.Instance.PlayerRank = 3;
		Character pPlayer = pScene.World.Player.Character;
		ArtifactBehaviour pLife = Enable(new AmuletOfLife(), 25.9f);
		Assert.Equal(145, pPlayer.MaxHealth);

		// Health is raised to the new max first, so the test can check that disabling lowers
		// Health along with the cap, from 145 to 120.
		pPlayer.Health = 145;
		pLife.DisableArtifactBehaviour();
		Assert.Equal(120, pPlayer.MaxHealth);
		Assert.Equal(120, pPlayer.Health);
	}

	[Fact]
	public void AmuletOfRestorationHealsEveryValue2SecondsUpToTheMax()
	{
		WorldScene pScene = WorldScene.Build();
		Character pPlayer = pScene.World.Player.Character;
		pPlayer.Health = 90;
		// 4.5 is the amount and 2.0 the period. Nothing changes by 1.9 s, and the tick at 2 s adds
		// 4 with the fraction dropped. Later ticks stop at the max of 100: 94 + 4 = 98, then 102
		// capped to 100.
		ArtifactBehaviour pRestoration = Enable(new AmuletOfRestoration(), 4.5f, 2.0f);
		EngineHost.Run(1.9f);
		Assert.Equal(90, pPlayer.Health);
		EngineHost.Run(0.2f);
		Assert.Equal(94, pPlayer.Health);
		EngineHost.Run(4.5f);
		Assert.Equal(100, pPlayer.Health);

		// Once disabled no ticks come, so health set to 50 stays there for five seconds.
		pRestoration.DisableArtifactBehaviour();
		pPlayer.Health = 50;
		EngineHost.Run(5.0f);
		Assert.Equal(50, pPlayer.Health);
	}

	[Fact]
	public void IronHealerAndEmblemsSetTheirOwnFlagAndValueWhileEnabled()
	{
		// No scene is built: these behaviours only set static flags and value1. EmblemOfTheWall is
		// never enabled, so keeping false and 0 shows that each type has its own statics.
		ArtifactBehaviour[] apBehaviours = { Enable(new AmuletOfIron(), 0.5f), Enable(new AmuletOfTheHealer(), 0.5f), Enable(new EmblemOfTheOak(), 0.5f) };
		Assert.True(AmuletOfIron.EnabledAbility && AmuletOfTheHealer.EnabledAbility && EmblemOfTheOak.EnabledAbility && !EmblemOfTheWall.EnabledAbility);
		Assert.Equal(new[] { 0.5f, 0.5f, 0.5f, 0.0f }, new[] { AmuletOfIron.value1, AmuletOfTheHealer.value1, EmblemOfTheOak.value1, EmblemOfTheWall.value1 });
		foreach (ArtifactBehaviour pBehaviour in apBehaviours)
			pBehaviour.DisableArtifactBehaviour();
		Assert.False(AmuletOfIron.EnabledAbility || AmuletOfTheHealer.EnabledAbility || EmblemOfTheOak.EnabledAbility);
	}

	// The manager as the scene sets it: a texture, material or inactive effect object per field.
	static ArtifactsGfxManager Gfx()
	{
		// Reset clears the host before the manager's object is made, since no WorldScene is built
		// here.
		EngineHost.Reset();
		ArtifactsGfxManager pGfx = new GameObject("Gfx").AddComponent<ArtifactsGfxManager>();
		foreach (FieldInfo pField in typeof(ArtifactsGfxManager).GetFields())
		{
			// Textures are named after their field, which the emblem test reads back. Fields that
			// are neither a texture nor a material get a new GameObject of the same name, turned
			// off, so the tests can see which effects a rune turns on.
			object pValue = pField.FieldType == typeof(Texture) ? new Texture { name = pField.Name } : pField.FieldType == typeof(Material) ? new Material() : new GameObject(pField.Name);
			(pValue as GameObject)?.SetActive(false);
			pField.SetValue(pGfx, pValue);
		}
		return pGfx;
	}

	[Fact]
	public void RunesSetTheSwordAndItsEffectUntilNoneIsOn()
	{
		ArtifactsGfxManager pGfx = Gfx();
		// The sword shows the latest rune still on. RuneOfTheFencer shows the fencer texture but
		// turns on sword_fighter_fx, so it is switched off through S.FighterSword.
		pGfx.EnableSwordRune(T.RuneOfFire);
		Assert.Same(pGfx.fireSwordTexture, pGfx.swordMaterial.mainTexture);
		Assert.True(pGfx.sword_fire_fx.activeSelf);
		pGfx.EnableSwordRune(T.RuneOfTheFencer);
		Assert.Same(pGfx.fencerSwordTexture, pGfx.swordMaterial.mainTexture);
		Assert.True(pGfx.sword_fighter_fx.activeSelf);

		// Turning off fire leaves the fencer look; turning off the last rune brings back
		// defaultSwordTexture.
		pGfx.DisableSwordRune(S.FireSword);
		Assert.False(pGfx.sword_fire_fx.activeSelf);
		Assert.Same(pGfx.fencerSwordTexture, pGfx.swordMaterial.mainTexture);
		pGfx.DisableSwordRune(S.FighterSword);
		Assert.False(pGfx.sword_fighter_fx.activeSelf);
		Assert.Same(pGfx.defaultSwordTexture, pGfx.swordMaterial.mainTexture);

		pGfx.EnableSwordRune(T.RuneOfTheFighter);
		Assert.Same(pGfx.fighterSwordTexture, pGfx.swordMaterial.mainTexture);
		pGfx.EnableSwordRune(T.RuneOfIce);
		pGfx.EnableSwordRune(T.RuneOfLeech);
		// With fighter, ice and leech on, removing ice keeps leech, the latest. The texture
		// between removing leech and removing fighter is not checked.
		pGfx.DisableSwordRune(S.IceSword);
		Assert.False(pGfx.sword_ice_fx.activeSelf);
		Assert.Same(pGfx.leechSwordTexture, pGfx.swordMaterial.mainTexture);
		pGfx.DisableSwordRune(S.LeechSword);
		pGfx.DisableSwordRune(S.FighterSword);
		Assert.Same(pGfx.defaultSwordTexture, pGfx.swordMaterial.mainTexture);
	}

	[Fact]
	public void EmblemsSetTheShieldWhichResetsOnceNoEmblemIsEnabled()
	{
		ArtifactsGfxManager pGfx = Gfx();
		foreach (T eEmblem in Enum.GetValues<T>())
			if (eEmblem.ToString().StartsWith("Emblem"))
			{
				pGfx.EnableShieldEmblem(eEmblem);
				// The expected name comes from the enum name. EmblemOfTheOak loses its first 8
				// letters ("EmblemOf") to give "TheOak", then "The" to give "Oak", then is
				// lower-cased, so the texture must be oakShieldTexture.
				Assert.Equal(eEmblem.ToString().Substring(8).Replace("The", "").ToLower() + "ShieldTexture", pGfx.shieldMaterial.mainTexture.name);
			}

		// These behaviours are enabled so DisableShieldEmblem can see which emblems remain. With
		// wolf off it falls back to castle, and with none left it falls back to
		// defaultShieldTexture.
		ArtifactBehaviour pWolf = Enable(new EmblemOfTheWolf(), 1), pCastle = Enable(new EmblemOfTheCastle(), 1);
		pWolf.DisableArtifactBehaviour();
		pGfx.DisableShieldEmblem();
		Assert.Same(pGfx.castleShieldTexture, pGfx.shieldMaterial.mainTexture);
		pCastle.DisableArtifactBehaviour();
		pGfx.DisableShieldEmblem();
		Assert.Same(pGfx.defaultShieldTexture, pGfx.shieldMaterial.mainTexture);
	}
}
