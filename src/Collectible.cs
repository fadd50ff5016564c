/*
 * Caches its own collider in Awake so that Start and the trigger handler can use it. On the first
 * trigger contact it disables that collider, cross-fades from idle to a disappear animation, and
 * passes the collecting object and itself to the subscribed delegate.
 */
using UnityEngine;

// The RequireComponent attribute automatically add required component as a dependency.
[RequireComponent(typeof(Collider))]
public class Collectible : MonoBehaviour
{
    public delegate void OnObjectCollectedDelegate(GameObject collectorObject, Collectible collectedObject);
    
    public float value;
    public Animation objectAnimation;
    
    /// <summary>
    /// Collider of cached object.
    /// </summary>
    private Collider _collider;
    
    /// <summary>
    /// Event delegate triggered when object collected.
    /// </summary>
    public OnObjectCollectedDelegate onObjectCollected;

    void Awake()
    {
        _collider = GetComponent<Collider>();
    }

    void Start()
    {
        objectAnimation.Play("idle");
        _collider.enabled = true;
    }

    /// <summary>
    /// Raises the collider enter event. disables collider for collecture object and play animation.
    /// </summary>
    /// <param name="collider">Other object's Collider.</param>
    public void OnTriggerEnter(Collider collider)
    {
        // Disabling the collider before anything else stops later overlaps from triggering another
        // collection.
        _collider.enabled = false;
        objectAnimation.CrossFade("disappear");
        
        // With no subscriber, the pickup still vanishes but nothing is notified.
        if (onObjectCollected != null)
            onObjectCollected(collider.gameObject, this);
    }
}
