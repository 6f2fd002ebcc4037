using UnityEngine;

/// <summary>
/// Remembers the last safe position (start or save point) where the player respawns, and runs the car's
/// colour smoke during the helicopter drop.
/// </summary>
public class CarRotationCalc : MonoBehaviour
{
    public static CarRotationCalc Instance;
    public static Vector3 lastSafePos;
    [SerializeField]
    ParticleSystem colorSmoke;

    void Awake()
    {
        Instance = this;
    }

    public void EmitColorSmoke()
    {
        colorSmoke.Play();
    }

    public void StopColorSmoke()
    {
        colorSmoke.Stop();
    }
}
