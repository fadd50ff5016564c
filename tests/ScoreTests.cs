// Scores kept in the encrypted preferences, and the preference rules they rest on.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using commons.services;
using game.services;
using unity.uCommons.services;
using UnityEngine;
using Xunit;

public class ScoreTests : GameTest {
	private static readonly string[] Races = { "0", "1", "3", "4", "5", "6", "7", "8", "9", "10", "11" };

	// A restart: the engine and the services go, the preferences file stays, the game starts again on it.
	private static ScoreService Restart() {
		Clean();
		StartGame();
		return ServiceRepository.GetService<ScoreService>();
	}

	[Fact]
	public void BestTimesAndTotalSurviveARestartEncrypted() {
		StartGame();
		var scores = ServiceRepository.GetService<ScoreService>();
		// Races "0" to "10" get 100 to 190, which sum to 1450, and leaving "11" unscored keeps the
		// set incomplete.
		for (int i = 0; i < Races.Length - 1; i++) {
			scores.SetScore(Races[i], 100f + 10 * i, "ME");
		}
		Assert.False(scores.AreAllScoresAvailable());
		scores.SetScore("11", 200f, "ME");
		Assert.True(scores.AreAllScoresAvailable());
		float total = scores.LoadGlobalScore();
		// 1450 + 200 for race "11" = 1650 seconds, or 1650000 after scaling by 1000.
		Assert.Equal(1650000, (int)(total * 1000)); // the tt that was sent
		// The key name does not appear in the file, so keys are stored encrypted as well as
		// values.
		Assert.DoesNotContain("RaceScore", File.ReadAllText(Environment.GetEnvironmentVariable("PLAYER_PREFS_FILE")));

		ScoreService restarted = Restart();
		// Race "5" sits at index 4 of Races, so it holds 100 + 10 * 4 = 140.
		Assert.Equal(140f, restarted.LoadScore("5"));
		Assert.Equal(total, restarted.LoadGlobalScore());
		Assert.True(restarted.AreAllScoresAvailable());
	}

	[Fact]
	public void ARaceKeepsItsLastTimeInMillisecondsAndCountsOnce() {
		StartGame();
		var scores = ServiceRepository.GetService<ScoreService>();
		scores.SetScore("0", 30f, "ME");
		// The later time replaces the earlier one even though it is lower, and 12.3456 comes back
		// as 12.345, cut down to milliseconds rather than rounded.
		scores.SetScore("0", 12.3456f, "ME");
		scores.SetScore("1", -5f, "ME");
		Assert.Throws<PlayerPrefsException>(() => scores.SetScore("2", 10f, "ME"));
		Assert.Equal(new[] { 12.345f, 0f, 3599.99f }, new[] { "0", "1", "3" }.Select(scores.LoadScore));
		// The total holds each race's last time, the maximum time for a race never scored.
		Assert.Equal(12.3456 + 9 * 3599.99, scores.LoadGlobalScore(), 0.05);
		// This scores races "3" to "10", so "11" stays unscored and the set stays incomplete.
		foreach (string race in Races.Skip(2).Take(8)) {
			scores.SetScore(race, 100f, "ME");
		}
		Assert.False(scores.AreAllScoresAvailable());
	}

	[Fact]
	public void PreferencesAreStoredEncryptedAndReadBackInOrder() {
		var plain = new UnityUserPreferenceService();
		var encrypted = new EncryptedUserPreferenceService(plain);
		ServiceRepository.RegisterService<UserPreferenceService>(encrypted);
		// The value holds a non-ASCII character and runs past the key length.
		const string name = "ÉLODIE, A NAME LONGER THAN THE 32-BYTE KEY";
		encrypted.SaveValue("PlayerName", name);
		encrypted.SaveValue("Blob", new byte[] { 1, 2, 3 });
		// Reading twice gives the same value, so reading leaves the stored entry unchanged.
		Assert.Equal(new[] { name, name }, new[] { encrypted.LoadValue("PlayerName"), encrypted.LoadValue("PlayerName") });
		Assert.Equal(new byte[] { 1, 2, 3 }, encrypted.LoadBinaryValue("Blob"));
		// The wrapped plain service finds nothing under the clear key name.
		Assert.Null(plain.LoadValue("PlayerName"));
		Assert.DoesNotContain("LODIE", File.ReadAllText(Environment.GetEnvironmentVariable("PLAYER_PREFS_FILE")));
		Assert.Null(encrypted.LoadValue("Missing"));
		Assert.Null(encrypted.LoadBinaryValue("Missing"));

		UserPreferencesBinaryWriter writer = UserPreferencesBinaryHelper.GetWriter(encrypted, "Record", 2);
		writer.WriteInt(-7);
		writer.WriteLong(1L << 40);
		writer.WriteFloat(1.5f);
		writer.WriteString("JIB");
		writer.WriteString(null);
		writer.WriteBoolean(true);
		writer.WriteBytes(new byte[] { 9, 8 });
		// Nothing is stored until Save, so a reader for the record finds none yet.
		Assert.Null(UserPreferencesBinaryHelper.GetReader(encrypted, "Record", 2));
		writer.Save();
		// Another format version is only warned about.
		UserPreferencesBinaryReader reader = UserPreferencesBinaryHelper.GetReader(encrypted, "Record", 3);
		// Values come back in the order they were written, and a null string survives the round
		// trip.
		Assert.Equal(new object[] { -7, 1L << 40, 1.5f, "JIB", null, true }, new object[] { reader.ReadInt(), reader.ReadLong(), reader.ReadFloat(), reader.ReadString(), reader.ReadString(), reader.ReadBoolean() });
		Assert.Equal(new byte[] { 9, 8 }, reader.ReadBytes(2));

		// The answer cache keeps its entries in the preferences.
		new WWWCache().Update("http://server/ranking/total?tt=1", new byte[] { 5, 6 });
		byte[] cached;
		new WWWCache().Fill("http://server/ranking/total?tt=1", out cached);
		Assert.Equal(new byte[] { 5, 6 }, cached);
	}
}
