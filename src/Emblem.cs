using UnityEngine;

/// <summary>
/// A shield emblem: like the Amulet of Iron, enabling sets EnabledAbility and the value, disabling
/// clears the flag. Each emblem class has its own flag and value.
/// </summary>
public class Emblem<T> : ArtifactBehaviour where T : Emblem<T>
{
	public static bool  EnabledAbility;
	public static float value1;

	public override void EnableArtifactBehaviour()
	{
		EnabledAbility = true;
		value1         = m_pArtifact.GetValue1();
	}

	public override void DisableArtifactBehaviour()
	{
		EnabledAbility = false;
	}
}

public class EmblemOfHealing : Emblem<EmblemOfHealing> {}
public class EmblemOfNanook : Emblem<EmblemOfNanook> {}
public class EmblemOfTheWall : Emblem<EmblemOfTheWall> {}
public class EmblemOfTheWolf : Emblem<EmblemOfTheWolf> {}
public class EmblemOfSepron : Emblem<EmblemOfSepron> {}
public class EmblemOfTheOak : Emblem<EmblemOfTheOak> {}
public class EmblemOfTheCastle : Emblem<EmblemOfTheCastle> {}
