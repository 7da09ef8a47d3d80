using UnityEngine;

/// <summary>
/// Plays the host: builds the world with a beetle in front of the camera, touches it once, runs
/// the frames, and prints what the game computed.
/// </summary>
public static class Program
{
	public static void Main()
	{
		WorldScene pScene = WorldScene.Build();
		Random.seed = 7;
		GameObject pBeetle = pScene.AddBeetle(new Vector3(0.0f, 1.0f, 4.0f), 10.0f);

		EngineHost.Step();
		pScene.Touch(pBeetle.transform.position);
		EngineHost.Step();
		EngineHost.Run(3.0f);

		System.Console.WriteLine("Beetle tapped: " + pBeetle.GetComponent<Beatle>().Tapped + ", flying to " + pBeetle.transform.position);
		System.Console.WriteLine("Gold: " + GameData.Gold);
		System.Console.WriteLine("Gems: " + GameData.Gems);
		System.Console.WriteLine("Experience: " + GameData.Exp);
		System.Console.WriteLine("Achievement ScareBeetles: " + AchievementsManager.Instance.GetSteps("ScareBeetles") + " step(s)");
		System.Console.WriteLine("Sent to Play Games: " + string.Join(", ", PlayGameServices.Requests));
		Quest pQuest = GameObject.Find("ScareTheBeetles").GetComponent<Quest>();
		System.Console.WriteLine("Quest " + pQuest.name + ": " + pQuest.GetStepCount(0) + "/" + pQuest.Steps[0].Required + (pQuest.Completed ? " (completed)" : ""));
	}
}
