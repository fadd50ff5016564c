/*
 * Links a MenuButton to the SoundManager's master level: the button starts toggled when the level
 * is at or below 0, and each click flips the level.
 */
using UnityEngine;

[RequireComponent(typeof(MenuButton))]
public class MuteButton : MonoBehaviour
{
    void Start()
    {
        MenuButton button = GetComponent<MenuButton>();
        SoundManager manager = SoundManager.GetInstance();

        if (manager != null)
        {
            button.SetToggleState(manager.masterLevel <= 0f);
            button.clickedEvent += Mute;
        }
    }

    void OnDestroy()
    {
        GetComponent<MenuButton>().clickedEvent -= Mute;
    }

    void Mute(MenuButton button)
    {
        SoundManager manager = SoundManager.GetInstance();

        if(manager != null)
        {
            // 1 becomes 0 and 0 becomes 1, and the setter persists the result.
            manager.masterLevel = 1f - manager.masterLevel;
        }
    }
}
