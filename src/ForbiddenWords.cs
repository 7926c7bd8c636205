/// <summary>
/// Lowercase words a player's name must not contain; HighScoreController.ValidateInput checks the
/// lowercased name against each entry.
/// </summary>
public static class ForbiddenWords {
	public static readonly string[] List = {
		"fuck", "shit", "cunt", "bitch", "bastard", "asshole", "wank", "twat", "piss"
	};
}
