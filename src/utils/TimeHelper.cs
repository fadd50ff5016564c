namespace utils {

	public static class TimeHelper {

		/// <summary>
		/// The time as minutes, seconds and hundredths ("01:23.45"), or dashes when there is none.
		/// </summary>
		public static string GetChronometerFormatedTime(float? time) {
			if (time == null) {
				return "--:--.--";
			}
			var hundredths = (int) System.Math.Round(time.Value * 100.0);
			return string.Format("{0:00}:{1:00}.{2:00}", hundredths / 6000, hundredths / 100 % 60, hundredths % 100);
		}

		/// <summary>
		/// The signed number of seconds, e.g. "+10.00" or "-2.50".
		/// </summary>
		public static string GetDeltaTimeString(this float time) {
			return time.ToString("+0.00;-0.00", System.Globalization.CultureInfo.InvariantCulture);
		}
	}
}
