using UnityEngine;

public class SoundRegister : MonoBehaviour
{
    public AudioSource source;
    public float appearDuring = 0f;
    public float disappearDuring = 0f;
    
    public void Awake()
    {
        source = SoundManager.GetInstanceOrCreateIt().AddAudioSource(source, appearDuring, disappearDuring);
    }

    public void Stop()
    {
        SoundManager manager = SoundManager.GetInstance();
        if (manager != null)
        {
            manager.RemoveAudioSource(source);
        }
    }

    //Tip: put the component to an external object to be deleted when your Game Object is destroyed.
    void OnDestroy()
    {
        Stop();
    }
}
