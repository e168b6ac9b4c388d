using UnityEngine;

/// <summary>
/// Sound holder on each My Robots container; Swipe turns it off before a page changes.
/// </summary>
public class SoundManager : MonoBehaviour
{
}
