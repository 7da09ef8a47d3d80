using UnityEngine;

/// <summary>
/// The game clock: the master time source follows the engine's frame time and stops while paused.
/// </summary>
public class TimeManager : MonoBehaviour
{
	public static TimeManager Instance = null;

	public TimeSource MasterSource = new TimeSource();

	public static float time { get { return Instance.MasterSource.TotalTime; } }
	public static float deltaTime { get { return Instance.MasterSource.DeltaTime; } }

	void Awake()
	{
		Instance = this;
	}

	void Update()
	{
		MasterSource.Advance(Time.deltaTime);
	}
}
