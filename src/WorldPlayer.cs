using UnityEngine;

/// <summary>
/// The player in the world: its controller and its character.
/// </summary>
public class WorldPlayer : MonoBehaviour
{
	public Character Character { get { return GetComponent<Character>(); } }

	public CharacterController GetController()
	{
		return GetComponent<CharacterController>();
	}
}
