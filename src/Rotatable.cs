using UnityEngine;

/// <summary>
/// Marks a ring of the level.
/// </summary>
public class Rotatable : MonoBehaviour
{
}
