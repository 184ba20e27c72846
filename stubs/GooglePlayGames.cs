// A stand-in of the Play Games plug-in's achievements service (namespace GooglePlayGames): no
// sign-in and no server; an increment is printed and its callback told it went through.
using System;

namespace GooglePlayGames {

	public class PlayGamesPlatform {
		public static readonly PlayGamesPlatform Instance = new PlayGamesPlatform();

		public void IncrementAchievement(string achievementID, int steps, Action<bool> callback) {
			Console.WriteLine("achievement " + achievementID + " +" + steps);
			callback(true);
		}
	}
}
