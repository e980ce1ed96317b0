using UnityEngine;

/// <summary>
/// The colour an object was given, compared when the player strikes it.
/// </summary>
public class Colorable : MonoBehaviour
{
    public Color ActiveColor;
}
