using UnityEngine;

/// <summary>
/// A clock advanced once a frame by its owner; it stands still while paused.
/// </summary>
public class TimeSource
{
	public float TotalTime;
	public float DeltaTime;
	public bool IsPaused;

	public void Advance(float fDeltaTime)
	{
		DeltaTime = IsPaused ? 0.0f : fDeltaTime;
		TotalTime += DeltaTime;
	}
}
