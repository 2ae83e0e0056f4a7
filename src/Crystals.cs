using UnityEngine;

/// <summary>
/// On each crystal ("Diamond"); the player's magnet sets isMoving to pull it in.
/// </summary>
public class Crystals : MonoBehaviour
{
    public bool isMoving;
}
