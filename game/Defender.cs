using UnityEngine;

/// <summary>
/// Contract for an object that can report its current hit points.
/// </summary>
public interface Defender {
    int GetHP();
}
