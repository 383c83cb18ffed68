/*
 * Declares leaderboard fields only; no methods here use them.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class GameCenterMgr : MonoBehaviour {

	static ILeaderboard m_Leaderboard;
	long value;
	string leaderboardID = "YOUR_LEADERBOARD_ID";
}
