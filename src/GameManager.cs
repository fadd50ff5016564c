/*
 * Holds scene-wide references to the player, the AI skipper, the race and the wind, reachable
 * through a static instance. Awake looks each object up in the scene. Start gives the player's
 * competitor its displayed name from PlayerNameService.
 */
using UnityEngine;
using game.services;

public class GameManager : MonoBehaviour
{
	public const bool useHideScreenTransitions = true;
	
	private static GameManager s_instance = null;
	private Player _player;
	private AISkipper _opponent;
	private Race _race;
	private Wind _wind;
	
	public float gamePlaySpeedFactor = 5.0f;
	public game.RaceStartMode raceStartMode = game.RaceStartMode.StartImmediatly;
	
	/// <summary>
	/// Unity constructs the component, so the instance is set on construction. Its references stay
	/// null until Awake runs.
	/// </summary>
	private GameManager()
	{
		s_instance = this;
	}
	
	public static GameManager instance
	{
		get
		{
			return s_instance;
		}
	}
	
	public Player player
	{
		get
		{
			return _player;
		}
	}

	public AISkipper opponent
	{
		get
		{
			return _opponent;
		}
	}
	
	public Race race
	{
		get
		{
			return _race;
		}
	}
	
	public Wind wind
	{
		get
		{
			return _wind;
		}
	}
	
	/// <summary>
	/// FindObjectOfType returns one active object of each type, or null when the scene has none.
	/// </summary>
	private void Awake()
	{
		_player = FindObjectOfType(typeof(Player)) as Player;
		_opponent = FindObjectOfType(typeof(AISkipper)) as AISkipper;
		_race = FindObjectOfType(typeof(Race)) as Race;
		_wind = FindObjectOfType(typeof(Wind)) as Wind;
	}
	
	private void Start()
	{
		PlayerNameService playerNameService = ServiceRepository.GetService<PlayerNameService>();
		_player.competitor.officialName = playerNameService.GetDisplayedName(PlayerNameService.GENERIC_PLAYER_NAME);
	}	
}
