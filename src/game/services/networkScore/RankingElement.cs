/*
 * Holds a name and a float time, both set by the constructor.
 */
namespace game.services.networkScore {
	public class RankingElement {
		public RankingElement(string name, float time) {
			this.name = name;
			this.time = time;
		}

		public string name { get; private set; }
		
		public float time { get; private set; }
	}
}
