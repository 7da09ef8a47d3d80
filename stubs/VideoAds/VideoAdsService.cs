// Stands in for the rewarded-video ad network. No network is reached: no video is ready unless a
// test has called LoadVideo(); a ready video, when shown, is watched to its end.
using System;

public static class VideoAdsService
{
	static bool s_bReady;

	// For tests only: a video is ready to show.
	public static void LoadVideo()
	{
		s_bReady = true;
	}

	public static bool IsVideoReady()
	{
		return s_bReady;
	}

	public static void ShowVideo(Action<bool> pOnFinished)
	{
		bool bWatched = s_bReady;
		s_bReady = false;
		pOnFinished(bWatched);
	}
}
