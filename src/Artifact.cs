using UnityEngine;

/// <summary>
/// An artifact of one type with its upgrade levels; the effect values are the current level's.
/// </summary>
public class Artifact
{
	public enum ArtifactTypes
	{
		RuneOfFire,
		RuneOfIce,
		RuneOfLeech,
		RuneOfTheFighter,
		RuneOfTheFencer,
		EmblemOfHealing,
		EmblemOfNanook,
		EmblemOfTheWall,
		EmblemOfTheWolf,
		EmblemOfSepron,
		EmblemOfTheOak,
		EmblemOfTheCastle,
		AmuletOfGold,
		AmuletOfIron,
		AmuletOfLife,
		AmuletOfRestoration,
		AmuletOfTheExplorer,
		AmuletOfTheHealer,
		AmuletOfWisdom,
	}

	public ArtifactTypes Type;
	public ArtifactLevelValues[] Levels;
	public int CurrentLevel = 0;

	public Artifact(ArtifactTypes eType, params ArtifactLevelValues[] aLevels)
	{
		Type   = eType;
		Levels = aLevels;
	}

	public float GetValue1()
	{
		return Levels[CurrentLevel].Value1;
	}

	public float GetValue2()
	{
		return Levels[CurrentLevel].Value2;
	}
}
