using UnityEngine;

/// <summary>
/// The sphere that 360 media is shown on, with the audio that plays with it
/// </summary>
public class Media360 : MonoBehaviour
{
    MeshRenderer sphereRenderer;
    AudioSource audioSource;

    void Awake()
    {
        sphereRenderer = GetComponent<MeshRenderer>();
        audioSource = GetComponent<AudioSource>();
    }

    public void SetMediaVisible(bool visible)
    {
        sphereRenderer.enabled = visible;
    }

    public void SetAudioClip(AudioClip clip)
    {
        audioSource.clip = clip;
    }

    public void PlayAudio()
    {
        audioSource.Play();
    }
}
