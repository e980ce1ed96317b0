using UnityEngine;

/// <summary>
/// Points given for striking a child of this object.
/// </summary>
public class Scorable : MonoBehaviour
{
    public int score;
}
