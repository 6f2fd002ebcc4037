using UnityEngine;

/// <summary>
/// Holds the engine clips (0 idle, 1 accelerating) and the mute flag.
/// </summary>
public class SoundManager : MonoBehaviour
{
    public static SoundManager obj;
    public static bool ismutesound;
    public AudioClip[] source2clips;

    void Awake()
    {
        obj = this;
    }
}
