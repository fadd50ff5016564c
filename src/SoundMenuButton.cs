/*
 * Plays its audio source on every MenuButton click. It subscribes in Start and unsubscribes in
 * OnDestroy, so the handler is not called after this component is destroyed.
 */
using UnityEngine;

[RequireComponent(typeof(MenuButton))]
[RequireComponent(typeof(SoundRegister))]
public class SoundMenuButton : MonoBehaviour
{
    public AudioSource source;

    void Start()
    {
        MenuButton button = GetComponent<MenuButton>();
        button.clickedEvent += PlaySound;
    }

    void OnDestroy()
    {
        MenuButton button = GetComponent<MenuButton>();
        button.clickedEvent -= PlaySound;
    }

    void PlaySound(MenuButton button)
    {
        source.Play();
    }
}
