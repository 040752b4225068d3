// Stand-in for the Game Center plug-in (sign-in, leaderboards, achievements): not rebuilt. It
// prints and keeps what it is told; the local player is signed in the frame after asking.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum GameCenterLeaderboardTimeScope { AllTime }

public static class GameCenterBinding
{
	public static readonly List<string> told = new List<string>();
	static bool signedIn;

	static void Tell(string what)
	{
		told.Add(what);
		Console.WriteLine("[GameCenter] " + what);
	}

	public static void authenticateLocalPlayer()
	{
		Tell("authenticateLocalPlayer");
		Player.Post(() => { signedIn = true; Tell("signed in as " + playerAlias()); });
	}

	public static bool isGameCenterAvailable() { return signedIn; }

	public static string playerAlias() { return signedIn ? "LocalPlayer" : null; }

	public static void reportScore(long score, string leaderboardId) { Tell("reportScore " + score + " " + leaderboardId); }

	public static void reportAchievement(string achievementId, float percentComplete) { Tell("reportAchievement " + achievementId + " " + percentComplete); }

	public static void retrieveScores(bool friendsOnly, GameCenterLeaderboardTimeScope timeScope, int start, int end)
	{
		Tell("retrieveScores " + timeScope + " " + start + "-" + end);
	}

	// A new run: signed out, nothing told.
	public static void Reset()
	{
		signedIn = false;
		told.Clear();
	}
}
