// Stand-ins for the Game Center and Giftiz bindings: those services are not here, so Game Center
// is unavailable with nobody signed in, and the calls do nothing else.
public enum GameCenterLeaderboardTimeScope { Today, Week, AllTime }

public static class GameCenterBinding
{
	public static bool isGameCenterAvailable() { return false; }
	public static bool isPlayerAuthenticated() { return false; }
	public static void authenticateLocalPlayer() { }
	public static void showLeaderboardWithTimeScope(GameCenterLeaderboardTimeScope scope) { }
	public static void reportScore(long score, string leaderboardId) { }
}

public static class GiftizBinding
{
	public static void missionComplete() { }
}
