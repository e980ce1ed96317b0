using Assets.Scripts.Data;
using UnityEngine;

/// <summary>
/// A level button of the level picker.
/// </summary>
public class LevelEntity : MonoBehaviour
{
    public int BuildIndex;
    public LevelMode LevelMode;
    public bool UnlockedLevel;

    /// <summary>
    /// The key of this level's saved record.
    /// </summary>
    public string GenerateKey()
    {
        return new Level() { BuildIndex = BuildIndex, LevelMode = LevelMode }.GenerateKey();
    }
}
