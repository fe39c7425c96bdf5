using UnityEngine;

public static class TimeUtil {
	
	public static string FormatSeconds(int seconds) {
		return (seconds / 60) + ":" + (seconds % 60).ToString("00");
	}
	
	/// <summary>
	/// This frame's length counted in 60 fps frames, so per-frame amounts keep their speed at any
	/// frame rate.
	/// </summary>
	public static float TimeScaler {
		get {
			return Time.deltaTime * 60f;
		}
	}
	
	/// <summary>
	/// The factor that applies multiplier once per 60 fps frame over this frame's length.
	/// </summary>
	public static float ScaleMultiplier(float multiplier) {
		return Mathf.Pow(multiplier, TimeScaler);
	}
}
