using UnityEngine;

/// <summary>
/// Shortcuts shared by the play code. GM is the play scene's GameManager, set by its Awake.
/// </summary>
public static class GameUtils
{
    public static GameManager GM { get; set; }

    static GameUtils()
    {
        Engine.Resetting += () => GM = null;
    }
}
