using UnityEngine;

public enum ChainMode
{
    /// <summary>
    /// How chained items are picked: not chained, in order, or at random.
    /// </summary>
    None,
    Queue,
    Random
}

/// <summary>
/// input or auto control scheme.
/// </summary>
public enum CONTROLS
{
	input,auto
}
