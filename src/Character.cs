using UnityEngine;

/// <summary>
/// A living character: its id and health.
/// </summary>
public class Character : MonoBehaviour
{
	public enum ID
	{
		Player = 0,
		Bat,
		FlameBat,
		Mosquito,
		BlueMosquito,
	}

	public ID CharacterID;
	public int MaxHealth = 100;
	public int Health = 100;

	public bool IsDead { get { return Health <= 0; } }

	/// <summary>
	/// Sets the max health only; the health is cut down to it when above.
	/// </summary>
	void OnResetHealthOnlyMax(int iMaxHealth)
	{
		MaxHealth = iMaxHealth;
		if (Health > MaxHealth)
			Health = MaxHealth;
	}
}
