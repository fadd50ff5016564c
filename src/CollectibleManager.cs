/*
 * Tallies, per competitor, how many child collectibles were picked up and the summed value they
 * were worth, and pops a bonus message plume over the collector. Awake subscribes to every
 * Collectible under this object and records how many there are, and OnDestroy unsubscribes the
 * ones found then. Each collection event bumps both dictionaries, and the public getters return 0
 * for a competitor with nothing collected yet.
 */
using System.Collections.Generic;
using UnityEngine;
using ui.hud;
using utils;

public class CollectibleManager : MonoBehaviour
{
    public GameObject plumePrefab;

    /// <summary>
    /// Set once in Awake from the number of child collectibles found; collecting items does not
    /// lower it.
    /// </summary>
    private int _totalCollectibleObjectCount;
    private Dictionary<Competitor, int> _collectedObjectCount = new Dictionary<Competitor, int>();
    private Dictionary<Competitor, float> _collectedAmount = new Dictionary<Competitor, float>();

    public int totalCollectableObjectCount
    {
        get { return _totalCollectibleObjectCount; }
    }

    private void Awake()
    {
        Collectible[] collectibles = GetComponentsInChildren<Collectible>();
        foreach (Collectible collectible in collectibles)
        {
            collectible.onObjectCollected += OnObjectCollected;
        }
        _totalCollectibleObjectCount = collectibles.Length;
    }

    private void OnDestroy()
    {
        Collectible[] collectibles = GetComponentsInChildren<Collectible>();
        foreach (Collectible collectible in collectibles)
        {
            collectible.onObjectCollected -= OnObjectCollected;
        }
    }

    private void Start()
    {
        _collectedObjectCount.Clear();
        _collectedAmount.Clear();
    }

    public int GetCollectedObjectCount(Competitor competitor)
    {
        int result;
        // A missing key means the competitor has collected nothing yet, so 0 is returned instead
        // of throwing.
        if (_collectedObjectCount.TryGetValue(competitor, out result))
        {
            return result;
        }
        return 0;
    }

    public float GetCollectedAmount(Competitor competitor)
    {
        float result;
        if (_collectedAmount.TryGetValue(competitor, out result))
        {
            return result;
        }
        return 0;
    }

    private void OnObjectCollected(GameObject collectorObject, Collectible collectedObject)
    {
        Competitor collector = collectorObject.GetComponent<Competitor>();
        // Falls back to GetComponentInParents when the collector object carries no Competitor of
        // its own.
        if (collector == null) collector = collectorObject.GetComponentInParents<Competitor>();
        float amount = collectedObject.value;

        // Reads through the getters so a first pickup starts from 0. For example, a pickup worth 5
        // after one worth 3 leaves count 2 and amount 8.
        _collectedObjectCount[collector] = GetCollectedObjectCount(collector) + 1;
        _collectedAmount[collector] = GetCollectedAmount(collector) + amount;

        // The value is formatted with TimeHelper as a time delta, so the bonus is shown as time.
        string message = string.Format("Bonus\n{0}", TimeHelper.GetDeltaTimeString(amount)).ToUpper();
        PlumeHelper.EmitMessagePlume(collector.gameObject, message, plumePrefab);
    }
}
