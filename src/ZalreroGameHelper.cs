/*
 * Shares the player's stored time on the social service. From a leaderboard the message gives the
 * best time of the race (or the overall time for the world ranking, raceId ""); from a race report
 * it tells, in the share popup's words, whether the player beat the opponent or won silver. When
 * the player is not logged in, a login is asked for first and the message is posted on its answer
 * (the service refuses it if the login failed); the button stays disabled while the login is
 * pending, so a second click cannot ask again.
 */
using System;
using game.services;
using utils;

public static class ZalreroGameHelper {

	private const string WINNER_MESSAGE = "I HAVE BEATEN <NAME>. MY BEST TIME: <TIME>.";

	private const string SILVER_MESSAGE = "I WON A SILVER MEDAL COMPETING AGAINST <NAME>. MY BEST TIME: <TIME>.";

	private const string RACE_RANKING_MESSAGE = "MY BEST TIME IN THE <NAME> RACE: <TIME>.";

	private const string WORLD_RANKING_MESSAGE = "MY OVERALL TIME: <TIME>.";


	public static void PostMessageOnSocialService (MenuButton button, string raceId, string name, string pictureUrl, bool fromLeaderboard, bool playerWon) {
		ScoreService scoreService = ServiceRepository.GetService<ScoreService>();
		bool overall = string.IsNullOrEmpty(raceId);
		float time = overall ? scoreService.LoadGlobalScore() : scoreService.LoadScore(raceId);

		string message = fromLeaderboard ? (overall ? WORLD_RANKING_MESSAGE : RACE_RANKING_MESSAGE) : (playerWon ? WINNER_MESSAGE : SILVER_MESSAGE);
		message = message.Replace("<NAME>", name.ToUpper()).Replace("<TIME>", TimeHelper.GetChronometerFormatedTime(time));

		SocialService socialService = ServiceRepository.GetService<SocialService>();
		if (socialService.isLoggedIn) {
			socialService.PostMessage(message, pictureUrl);
			return;
		}

		button.enabled = false;
		Action<bool> onLoginAnswered = null;
		onLoginAnswered = delegate(bool isLoggedIn) {
			socialService.loginStatusChangedEvent -= onLoginAnswered;
			if (button != null) {
				button.enabled = true;
			}
			socialService.PostMessage(message, pictureUrl);
		};
		socialService.loginStatusChangedEvent += onLoginAnswered;
		socialService.Login();
	}
}
