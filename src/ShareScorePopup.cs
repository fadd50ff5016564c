/*
 * A share popup with a state cycle of HIDEN → APPEARING → VISIBLE → DISAPPEARING → HIDEN.
 * PlayAppearAnimation sets the moving states, and AnimationEndEvent settles them. As a linker step
 * it opens after 2 seconds and finishes once visible. The skip and share buttons close it. The
 * first opening sets the title to a win or a silver-medal message based on total score.
 */
using UnityEngine;
using game.race;
using utils;

public class ShareScorePopup : MonoBehaviour {

	//
	// Public members
	//

	public UITweener[] animations;

	public MenuButton skipButton;

	public MenuButton shareButton;

	public UILabel popupTitle;

	private string winnerPopupText = "YOU HAVE BEATEN <OPPONENT_NAME>.";

	private string looserPopupText = "YOU WON A SILVER MEDAL COMPETING\nAGAINST <OPPONENT_NAME>.";


	//
	// Private members
	//

	private UIWidget[] _widgets;
	
	private PopupState _state;

	private bool _isInitialized;


	private enum PopupState {
		HIDEN,
			
		APPEARING,
			
		VISIBLE,
			
		DISAPPEARING
	}


	//
	// Private methods
	//

	void Start () {
		skipButton.clickedEvent += HandleSkipButtonClickedEvent;
		shareButton.clickedAndAnimatedEvent += HandleShareButtonClickedEvent;

		_widgets = gameObject.GetComponentsInChildren<UIWidget>();

		SetWidgetVisibility(false);
		// Starts by playing the hide animation, so the state is DISAPPEARING. OpenPopup will not
		// open it until AnimationEndEvent has moved the state to HIDEN.
		PlayAppearAnimation(false);
	}


	void OnDestroy () {
		skipButton.clickedEvent -= HandleSkipButtonClickedEvent;
		shareButton.clickedAndAnimatedEvent -= HandleShareButtonClickedEvent;
	}

	private void HandleShareButtonClickedEvent (MenuButton button) {
		PlayAppearAnimation(false);
	}
	
	private void Initialize () {
		Competitor opponent = GameManager.instance.opponent.competitor;
		Competitor player = GameManager.instance.player.competitor;

		CollectibleManager collectibleManager = FindObjectOfType(typeof(CollectibleManager)) as CollectibleManager;

		CompetitorScoreComparer comparer = new CompetitorScoreComparer(GameManager.instance.race.referee, collectibleManager);

		// A result ≥ 0 means the opponent's total is no better than the player's, so ties count as
		// a win. For example, opponent 130 against player 125 gives 1, a win.
		bool playerWin = comparer.Compare(opponent, player) >= 0;

		string baseText = playerWin ? winnerPopupText : looserPopupText;

		popupTitle.text = baseText.Replace("<OPPONENT_NAME>", opponent.officialName.ToUpper());
	}
	
	public void AddAnimationsIn (AnimationLinker linker) {
		linker.AddLinkedAnimation(OpenPopup);
	}
	
	
	private bool OpenPopup (float animationTime) {
		// Opens only from HIDEN and only after 2 seconds of this step. Later calls just wait for
		// VISIBLE.
		if (_state == PopupState.HIDEN && animationTime > 2f) {
			PlayAppearAnimation(true);
		}
		
		return _state == PopupState.VISIBLE;
	}


	public void OpenPopupNow () {
		PlayAppearAnimation(true);
	}

	private void HandleSkipButtonClickedEvent (MenuButton button) {
		PlayAppearAnimation(false);
	}


	private void PlayAppearAnimation (bool appear) {
		if (appear) {
			// The title is built once, on the first opening, and later openings reuse it.
			if (!_isInitialized) {
				Initialize();
				_isInitialized = true;
			}
			
			SetWidgetVisibility(true);
		}
		
		// Every tweener is enabled and played forward to appear or backward to disappear.
		foreach (UITweener animation in animations) {
			animation.enabled = true;
			animation.Play(appear);
		}

		_state = appear ? PopupState.APPEARING : PopupState.DISAPPEARING;
	}


	private void SetWidgetVisibility (bool visible) {
		for (int i = 0, l = _widgets.Length; i < l; i++) {
			UIWidget widget = _widgets[i];
			widget.enabled = visible;
		}
	}


	public void AnimationEndEvent () {
		// APPEARING settles as VISIBLE. Any other state hides the widgets and settles as HIDEN.
		bool appear = _state == PopupState.APPEARING;

		if (appear) {
			_state = PopupState.VISIBLE;
		} else {
			SetWidgetVisibility(false);
			_state = PopupState.HIDEN;
		}

		// Button colliders and the modal lock on the parent MenuButtonManager are active only
		// while the popup is visible.
		skipButton.collider.enabled = appear;
		shareButton.collider.enabled = appear;

		gameObject.GetComponentInParents<MenuButtonManager>().SetModal(gameObject, appear);
	}
}
