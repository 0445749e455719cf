public static class DCConst
{
	public static string GetLeaderID(int rankType)
	{
		return string.Format("leaderboard{0:00}", rankType);
	}
}
