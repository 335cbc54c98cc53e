using UnityEngine;

/// <summary>
/// Settings kept on the device.
/// </summary>
public static class Persistent
{
	public static class GameSetting
	{
		private const string RhythmSpeedKey = "RhythmSpeed";
		private const string RhythmEvaluatingCirclePositionKey = "RhythmEvaluatingCirclePosition";
		// The note speed: twice the value the speed panel shows (1 to 5), so 2 to 10; 6 until set.
		private const float DefaultRhythmSpeed = 6f;

		public static float GetRhythmSpeed()
		{
			return PlayerPrefs.GetFloat(RhythmSpeedKey, DefaultRhythmSpeed);
		}

		public static void SetRhythmSpeed(float speed)
		{
			PlayerPrefs.SetFloat(RhythmSpeedKey, speed);
			PlayerPrefs.Save();
		}

		/// <summary>
		/// The judging circle's x on the rail; the caller's default until one is stored.
		/// </summary>
		public static float GetRhythmEvaluatingCirclePosition(float defaultPosition)
		{
			return PlayerPrefs.GetFloat(RhythmEvaluatingCirclePositionKey, defaultPosition);
		}
	}
}
