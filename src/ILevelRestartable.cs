using UnityEngine;

/// <summary>
/// Lets an object react through OnLevelRestart when the level restarts.
/// </summary>
public interface ILevelRestartable
{
    void OnLevelRestart();
}
