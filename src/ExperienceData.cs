using UnityEngine;
using UnityEngine.Video;

/// <summary>
/// Describes one experience: what its card shows and what launching it plays or loads
/// </summary>
public class ExperienceData : ScriptableObject
{
    public ExperienceType experienceType;

    /// <summary>
    /// Whether the card shows the title as text or as the title sprite
    /// </summary>
    public TitleType titleType;
    public string title;
    public Sprite titleSprite;
    public string description;

    /// <summary>
    /// The scene that a Scene experience loads
    /// </summary>
    public string sceneName;

    /// <summary>
    /// Whether the player is moved and rotated when the experience is launched
    /// </summary>
    public bool setPosition;
    public Vector3 playerPosition;
    public bool setRotation;
    public Vector3 playerRotation;

    /// <summary>
    /// The 360 photo and its audio
    /// </summary>
    public Texture texture;
    public AudioClip audioClip;

    /// <summary>
    /// The skybox material whose _MainTex the 360 video plays into, and the video
    /// </summary>
    public Material material;
    public VideoClip videoClip;

    public enum ExperienceType
    {
        None, Photo, Video, Scene, Panel
    }

    public enum TitleType
    {
        Text, Image
    }
}
