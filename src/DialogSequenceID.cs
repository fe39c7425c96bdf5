/// <summary>
/// Dialog sequences; None, the zero default, means none.
/// </summary>
public enum DialogSequenceID {
	None,
	SurfAceFirstDay,
	TipsAboutOtherSurfers,
	BeatAxle,
	BeatBiff,
	BeatSergio,
	BeatSlater,
	BeatSurfAce,
	CoolItWrenchy
}
