// Stands in for the Play Games plugin's event hub (GPGManager): PlayGameServices raises these as the service answers.
using System;
using System.Collections.Generic;

/// <summary>
/// Holds the callbacks that PlayGameServices invokes as sign-in, sign-out and achievement calls are
/// answered; because they are public static fields, PlayGameServices.Reset clears them all to null
/// through reflection.
/// </summary>
public static class GPGManager
{
	public static Action<string> authenticationSucceededEvent;
	public static Action<string> authenticationFailedEvent;
	public static Action licenseCheckFailedEvent;
	public static Action userSignedOutEvent;
	public static Action<string, string> submitScoreFailedEvent;
	public static Action<string, Dictionary<string, object>> submitScoreSucceededEvent;
	public static Action<string, string> unlockAchievementFailedEvent;
	public static Action<string, bool> unlockAchievementSucceededEvent;
	public static Action<string, string> incrementAchievementFailedEvent;
	public static Action<string, bool> incrementAchievementSucceededEvent;
	public static Action<string, string> revealAchievementFailedEvent;
	public static Action<string> revealAchievementSucceededEvent;
}
