// The race scene, built as a race level holds it, for the race tests. Derive from RaceSceneTest:
//   BuildRace()         starts the services (StartGame) unless started, then builds and wakes the scene:
//                       wind blowing toward -z (20 knots, steady unless its bias fields are set), course
//                       start line (z 0, crossed toward +z) -> gate (ExitFrom, z 60: through it, round a mark back)
//                       -> pass-by buoy (z 24, left to port going -z) -> turn-around buoy (z -24)
//                       -> finish line (z 12, crossed toward +z); player boat (Player) at (-20, 0, -10) heading +x,
//                       opponent (AISkipper) at (0, 0, -18) heading +x; both with PenaltyTrigger and PlumeEmitter;
//                       Race, Course, Referee (penalties: mark 5 s, terrain 3 s, boat 10 s, 2 s apart; race end
//                       2 s after the player finished), CollectibleManager with one bonus (-5 s) at (3, 0, 30),
//                       GameManager (speed factor 1, start immediately), main and HUD cameras (plumes go under
//                       hudCamera). Fill EngineHost.levels ("HUD", "Logo", "Race Report") before, if a test needs them.
//   Sail(boat, points)  moves the boat (made kinematic) toward each point in turn, 1 m per frame, facing its way.
//   SailCourse(boat)    sails the boat through every checkpoint in order, the finish line last.
//   Data(boat)          the referee's CompetitorData for the boat.
//   PlumeTexts()        texts of the plumes emitted so far (labels under the HUD camera).
using System.Collections.Generic;
using game.race;
using UnityEngine;

public abstract class RaceSceneTest : GameTest {
	protected Wind wind;
	protected Race race;
	protected Course course;
	protected Referee referee;
	protected GameManager gameManager;
	protected CollectibleManager collectibles;
	protected Collectible bonus;
	protected Line_ start, finish;
	protected Gate gate;
	protected PassByBuoy passBy;
	protected TurnAroundBuoy turnAround;
	protected Competitor player, opponent;
	protected Camera mainCamera, hudCamera;

	static GameObject Node(string name, Vector3 position, float heading = 0, Transform parent = null) {
		var go = new GameObject(name);
		go.SetActive(false);
		go.transform.parent = parent;
		go.transform.position = position;
		go.transform.rotation = Quaternion.Euler(0, heading, 0);
		return go;
	}

	static Mark Mark(string name, Vector3 position, Transform parent) {
		var go = Node(name, position, 0, parent);
		go.SetActive(true);
		go.AddComponent<BoxCollider>();
		return go.AddComponent<Mark>();
	}

	static T CheckPoint<T>(string name, Vector3 position, float heading) where T : CheckPoint {
		var go = Node(name, position, heading);
		go.AddComponent<Locator>().scalePulse = AnimationCurve.Linear(0, 1, 1, 1);
		if (typeof(Buoy).IsAssignableFrom(typeof(T))) go.AddComponent<BoxCollider>();
		return go.AddComponent<T>();
	}

	static void Pair(CheckPoint checkPoint, float halfWidth, out Mark left, out Mark right) {
		var p = checkPoint.transform.position;
		left = Mark(checkPoint.name + " left", p - new Vector3(halfWidth, 0, 0), checkPoint.transform);
		right = Mark(checkPoint.name + " right", p + new Vector3(halfWidth, 0, 0), checkPoint.transform);
	}

	Competitor Boat(string name, Vector3 position, float heading) {
		var go = Node(name, position, heading);
		go.AddComponent<BoxCollider>().size = new Vector3(1.5f, 1, 4);
		var boat = go.AddComponent<Competitor>();
		boat.stem = Node(name + " stem", position + go.transform.forward * 2, heading, go.transform);
		boat.stem.SetActive(true);
		go.GetComponent<Polar>().Reset();
		var rudder = go.GetComponent<Rudder>();
		rudder.maxAngle = AnimationCurve.Linear(0, 45, 20, 25);
		rudder.relativePosition = new Vector3(0, -0.5f, -2f);
		rudder.liftCoeff = 20;
		var body = go.GetComponent<Rigidbody>();
		body.mass = 50;
		body.angularDrag = 0.5f;
		body.drag = 0.1f;
		var hull = go.AddComponent<Hull>();
		hull.daggerBoardRelativePosition = new Vector3(0, -0.5f, 0);
		hull.daggerBoardLiftCoeff = 100;
		hull.middleLineDepth = -0.4f;
		hull.sideLineDepth = -0.2f;
		hull.hullMass = 50;
		hull.keelMass = 20;
		hull.keelRelativePosition = new Vector3(0, -1, 0);
		hull.dampingRate = 3;
		hull.cylinderLength = 1;
		hull.cylinderRadius = 0.5f;
		hull.boatLength = 4;
		hull.boatWidth = 1.5f;
		go.AddComponent<PenaltyTrigger>();
		var emitter = go.AddComponent<PlumeEmitter>();
		emitter.scale = emitter.offset = emitter.alpha = AnimationCurve.Linear(0, 1, 2, 1);
		emitter.referenceCamera = mainCamera;
		emitter.renderCamera = hudCamera;
		return boat;
	}

	protected void BuildRace() {
		if (!game.services.ServiceRepository.initialized) StartGame();
		mainCamera = Build<Camera>("Main Camera", c => c.tag = "MainCamera");
		hudCamera = Build<Camera>("HUD Camera", c => c.orthographic = true);
		var plume = new GameObject("Plume");
		plume.SetActive(false);
		plume.AddComponent<UILabel>();
		EngineHost.MakePrefab(plume);

		var windNode = Node("Wind", Vector3.zero, 180);
		wind = windNode.AddComponent<Wind>();
		wind.baseSpeed = 20;
		wind.speedChangePeriod = 10;
		wind.directionChangePeriod = 10;

		Mark left, right;
		start = CheckPoint<Line_>("Start", Vector3.zero, 0);
		Pair(start, 10, out left, out right);
		start.leftMark = left;
		start.rightMark = right;
		gate = CheckPoint<Gate>("Gate", new Vector3(0, 0, 60), 0);
		Pair(gate, 8, out left, out right);
		gate.leftMark = left;
		gate.rightMark = right;
		gate.allowedDirection = Gate.AllowedDirection.ExitFrom;
		passBy = CheckPoint<PassByBuoy>("Pass-by buoy", new Vector3(0, 0, 24), 180);
		passBy.allowedDirection = Buoy.AllowedDirection.Forward;
		turnAround = CheckPoint<TurnAroundBuoy>("Turn-around buoy", new Vector3(0, 0, -24), 180);
		turnAround.allowedDirection = Buoy.AllowedDirection.Forward;
		finish = CheckPoint<Line_>("Finish", new Vector3(0, 0, 12), 0);
		Pair(finish, 10, out left, out right);
		finish.leftMark = left;
		finish.rightMark = right;

		var raceNode = Node("Race", Vector3.zero);
		course = raceNode.AddComponent<Course>();
		course.checkPoints = new List<CheckPoint> { start, gate, passBy, turnAround, finish };
		referee = Node("Referee", Vector3.zero, 0, raceNode.transform).AddComponent<Referee>();
		referee.gameObject.SetActive(true);
		referee.penaltySettings = new Referee.PenaltySettings { hitMarkPenaltyDuration = 5, hitTerrainPenaltyDuration = 3,
			hitCompetitorPenaltyDuration = 10, minTimeBetweenTwoIdenticalPenalties = 2, penaltyPlumePrefab = plume };
		referee.raceEndDelayAfterPlayerFinished = 2;
		race = raceNode.AddComponent<Race>();
		race.course = course;
		race.referee = referee;
		race.startSound = raceNode.AddComponent<AudioSource>();
		race.raceId = "1";
		race.className = "Laser";

		player = Boat("Player", new Vector3(-20, 0, -10), 90);
		player.gameObject.AddComponent<Player>();
		opponent = Boat("Opponent", new Vector3(0, 0, -18), 90);
		opponent.officialName = "Opponent";
		opponent.gameObject.AddComponent<AISkipper>().skillSettings = new AISkipper.SkillSettings { steeringTime = 0.125f,
			secureDistanceToOpponentsThreshold = 10, unsecureDistanceToOpponentsThreshold = 15, minDistanceToMark = 0.5f, maneuveringDistance = 5 };
		race.competitors = new List<Competitor> { player, opponent };

		var collectibleNode = Node("Collectibles", Vector3.zero);
		collectibles = collectibleNode.AddComponent<CollectibleManager>();
		collectibles.plumePrefab = plume;
		var bonusNode = Node("Bonus", new Vector3(3, 0, 30), 0, collectibleNode.transform);
		bonusNode.SetActive(true);
		bonusNode.AddComponent<BoxCollider>().isTrigger = true;
		bonus = bonusNode.AddComponent<Collectible>();
		bonus.value = -5;
		bonus.objectAnimation = bonusNode.AddComponent<Animation>();

		foreach (Component c in new Component[] { wind, start, gate, passBy, turnAround, finish, race, player, opponent, collectibles }) {
			c.gameObject.SetActive(true);
		}
		gameManager = Build<GameManager>("Game Manager", m => {
			m.gamePlaySpeedFactor = 1;
			m.raceStartMode = game.RaceStartMode.StartImmediatly;
		});
	}

	protected static void Sail(Competitor boat, params Vector3[] points) {
		boat.rigidbody.isKinematic = true;
		foreach (var point in points) {
			var t = boat.transform;
			var way = point - t.position;
			t.rotation = Quaternion.LookRotation(way);
			for (int i = Mathf.CeilToInt(way.magnitude); i > 0; i--) {
				t.position = point - way * ((i - 1f) / Mathf.CeilToInt(way.magnitude));
				EngineHost.Step();
			}
		}
	}

	// Below the start line, through it and the gate, round the gate's left mark, down past the pass-by buoy
	// on its port side, round the turn-around buoy and up through the finish line.
	protected void SailCourse(Competitor boat) {
		Sail(boat, new Vector3(3, 0, -8), new Vector3(3, 0, 70), new Vector3(-15, 0, 70), new Vector3(-15, 0, 50),
			new Vector3(-5, 0, 40), new Vector3(-5, 0, -32), new Vector3(5, 0, -32), new Vector3(5, 0, 20));
	}

	protected CompetitorData Data(Competitor boat) {
		return referee.GetCompetitorData(boat);
	}

	protected List<string> PlumeTexts() {
		var texts = new List<string>();
		foreach (var label in hudCamera.GetComponentsInChildren<UILabel>()) texts.Add(label.text);
		return texts;
	}
}
