// Stands in for the ad services (AdColony reward videos, Tapjoy offers): no video and no points unless the host sets them.
public static class AdColony
{
	public delegate void V4VCResultDelegate(bool success, string name, int amount);
	public static V4VCResultDelegate OnV4VCResult;
	public static bool VideoReady;
	public static int VideoReward;

	public static void Configure(string version, string appId, params string[] zoneIds) { }

	public static bool IsV4VCAvailable() { return VideoReady; }

	public static bool ShowV4VC(bool popup)
	{
		if (!VideoReady) return false;
		VideoReady = false;
		if (OnV4VCResult != null) OnV4VCResult(true, "coins", VideoReward);
		return true;
	}
}

public static class TapjoyPlugin
{
	// Points of the one offer on the wall: completed once the wall is shown, awarded by the next GetTapPoints.
	public static int OfferPoints;
	static bool completed;
	static int unclaimed;

	public static void ShowOffers()
	{
		if (completed || OfferPoints <= 0) return;
		completed = true;
		unclaimed = OfferPoints;
	}

	public static void GetTapPoints()
	{
		int points = unclaimed;
		unclaimed = 0;
		if (points > 0) TapjoyPointsManager.Award(points);
	}
}

public static class TapjoyPointsManager
{
	public delegate void TapjoyPointsAwardedHandler(int points);
	public static event TapjoyPointsAwardedHandler tapjoyPointsAwarded;

	public static void Award(int points) { if (tapjoyPointsAwarded != null) tapjoyPointsAwarded(points); }
}
