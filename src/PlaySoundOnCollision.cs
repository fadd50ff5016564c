/*
 * Plays the assigned sound when something touches this collider, through a collision or a trigger,
 * unless the other object carries a Collectible.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class PlaySoundOnCollision : MonoBehaviour
{
    public AudioSource sound;

    void OnCollisionEnter(Collision other)
    {
        if (isSolidObject(other.collider))
        {
            PlaySound();
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (isSolidObject(other))
        {
            PlaySound();
        }
    }

    void PlaySound()
    {
        if (sound != null)
        {
            sound.Play();
        }
    }

    private bool isSolidObject(Component component)
    {
        // GetComponent searches the other collider's GameObject.
        return component.GetComponent<Collectible>() == null;
    }
}
