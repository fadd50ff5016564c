namespace utils {

	public static class RankHelper {

		/// <summary>
		/// The English ordinal suffix of a rank: 1st, 2nd, 3rd, 4th, 11th, 12th, 13th, 21st...
		/// </summary>
		public static string GetRankSuffix(int rank) {
			if (rank % 100 >= 11 && rank % 100 <= 13) {
				return "th";
			}
			switch (rank % 10) {
				case 1: return "st";
				case 2: return "nd";
				case 3: return "rd";
				default: return "th";
			}
		}
	}
}
