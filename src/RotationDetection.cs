using UnityEngine;

/// <summary>
/// Marks a hurdle as the one being turned; PlatformsController sets it.
/// </summary>
public class RotationDetection : MonoBehaviour
{
    public bool rotating;
}
