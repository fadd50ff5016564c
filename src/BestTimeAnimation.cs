/*
 * Compares the player's finishing time with the stored best for the current race, saves it when it
 * is lower, and queues a short celebration. Initialize must run before AddAnimationsIn. It sets
 * the flag that decides whether anything is queued, and it writes the score that
 * LoadNewBestTimeLabel reads back. The queued steps fade the widgets, swap the label to the new
 * time, then scale up the new-record display with a sound.
 */
using game.race;
using game.services;
using UnityEngine;
using utils;

public class BestTimeAnimation : MonoBehaviour
{
    public UIWidget[] widgets;
    public UIWidget newDisplay;
    public UILabel playerBestTimeLabel;

    public AnimationCurve widgetAlpha;
    float _widgetAlphaDuration;

    public AnimationCurve newScale;
    float _newScaleDuration;
    Vector3 _newDisplayOriginalScale;

    public AudioSource newBestTimeSound;
    bool _newBestTimeSoundPlayed;

    bool _isNewBestTime;

    void Awake()
    {
        // Each duration is the time of the curve's last key, so each curve needs at least one key.
        // For example, a last key at 0.8 ends the fade once animationTime exceeds 0.8.
        _widgetAlphaDuration = widgetAlpha.keys[widgetAlpha.keys.Length - 1].time;
        _newScaleDuration = newScale.keys[newScale.keys.Length - 1].time;
        _newDisplayOriginalScale = newDisplay.transform.localScale;
        // The display starts at the size the scale curve begins with, before its animation runs.
        newDisplay.transform.localScale = _newDisplayOriginalScale * newScale.Evaluate(0);
    }

    public void Initialize()
    {
        var playerScore = ServiceRepository.GetService<ScoreService>().LoadScore(GameManager.instance.race.raceId);

        Competitor player = GameManager.instance.player.competitor;
        CompetitorData competitorData = GameManager.instance.race.referee.GetCompetitorData(player);
        var raceTime = competitorData.GetRaceTime();
        // The compared time is race time plus penalties, plus the player's collected amount when a
        // CollectibleManager exists in the scene.
        raceTime += competitorData.GetTotalPenaltyTime();
        CollectibleManager collectibleManager = FindObjectOfType(typeof(CollectibleManager)) as CollectibleManager;
        if (collectibleManager != null)
        {
            raceTime += collectibleManager.GetCollectedAmount(player);
        }

        playerBestTimeLabel.text = TimeHelper.GetChronometerFormatedTime(playerScore) + " )";
        // Lower is better: a stored 65.0 against a total of 64.2 is a new best and is overwritten,
        // while an equal time is not.
        _isNewBestTime = playerScore > raceTime;
        if (_isNewBestTime)
        {
            ServiceRepository.GetService<ScoreService>().SetScore(GameManager.instance.race.raceId, raceTime, player.officialName);
        }
    }

    public void AddAnimationsIn(AnimationLinker linker)
    {
        if (_isNewBestTime)
        {
            linker.AddLinkedAnimation(BestTimeLabelAlphaAnimation);
            linker.AddLinkedAnimation(LoadNewBestTimeLabel);
            linker.AddLinkedAnimation(NewBestTimeDisplayScaleAnimation);
            // Reset here so the sound plays once each time the sequence is queued.
            _newBestTimeSoundPlayed = false;
        }
    }

    bool LoadNewBestTimeLabel(float animationTime)
    {
        var playerScore = ServiceRepository.GetService<ScoreService>().LoadScore(GameManager.instance.race.raceId);
        playerBestTimeLabel.text = TimeHelper.GetChronometerFormatedTime(playerScore) + " )";
        return true;
    }

    bool BestTimeLabelAlphaAnimation(float animationTime)
    {
        float alpha = widgetAlpha.Evaluate(animationTime);
        for (int i = 0; i < widgets.Length; i++)
        {
            var widget = widgets[i];
            var color = widget.color;
            color.a = alpha;
            widget.color = color;
        }
        return animationTime > _widgetAlphaDuration;
    }

    bool NewBestTimeDisplayScaleAnimation(float animationTime)
    {
        if (!_newBestTimeSoundPlayed)
        {
            newBestTimeSound.Play();
            _newBestTimeSoundPlayed = true;
        }

        float scaleRatio = newScale.Evaluate(animationTime);
        newDisplay.transform.localScale = _newDisplayOriginalScale * scaleRatio;
        return animationTime > _newScaleDuration;
    }
}
