using UnityEngine;

/// <summary>
/// Marks the AudioSource that plays the music, so Settings can set its volume.
/// </summary>
public class SetThisAsMusic : MonoBehaviour
{
}
