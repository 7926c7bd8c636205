using UnityEngine;
using UnityEngine.Networking;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Client of the leaderboard server at serverUrl. GET {serverUrl}/scores answers the best ten, one
/// per line as name, score and character separated by tabs; POST {serverUrl}/scores takes the form
/// fields name, score and character. A failed request is logged and leaves TopPlayers as it was.
/// </summary>
public class HighScoreComms : MonoBehaviour {

	public string serverUrl;

	/// <summary>
	/// Static, so the fetched list survives a scene reload.
	/// </summary>
	public static List<TopPlayer> TopPlayers = new List<TopPlayer>();

	public void GetScores() {
		StartCoroutine(FetchScores());
	}

	public void PostScores(string playerName, int score, int character) {
		StartCoroutine(SendScore(playerName, score, character));
	}

	string ScoresUrl() {
		return serverUrl.TrimEnd('/') + "/scores";
	}

	IEnumerator FetchScores() {
		using (UnityWebRequest www = UnityWebRequest.Get(ScoresUrl())) {
			yield return www.SendWebRequest();

			if (www.isNetworkError || www.isHttpError) {
				Debug.Log("Fetching high scores failed: " + www.error);
				yield break;
			}

			// Lines that aren't name, number, number are skipped; the UI parses score and character.
			List<TopPlayer> players = new List<TopPlayer>();
			foreach (string line in www.downloadHandler.text.Split('\n')) {
				string[] fields = line.TrimEnd('\r').Split('\t');
				int number;
				if (fields.Length == 3 && int.TryParse(fields[1], out number) && int.TryParse(fields[2], out number)) {
					players.Add(new TopPlayer(fields[0], fields[1], fields[2]));
				}
			}
			TopPlayers.Clear();
			TopPlayers.AddRange(players);
		}

		HighScoreController controller = GetComponent<HighScoreController>();
		controller.CreateTopUI();
		controller.SetTopListButton(true);
	}

	IEnumerator SendScore(string playerName, int score, int character) {
		WWWForm form = new WWWForm();
		form.AddField("name", playerName);
		form.AddField("score", score.ToString());
		form.AddField("character", character.ToString());

		using (UnityWebRequest www = UnityWebRequest.Post(ScoresUrl(), form)) {
			yield return www.SendWebRequest();

			if (www.isNetworkError || www.isHttpError) {
				Debug.Log("Posting high score failed: " + www.error);
			}
			else {
				Debug.Log("High score posted");
			}
		}
	}
}
