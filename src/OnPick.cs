/*
 * Holds a UnityEvent that can be wired in the inspector; this class never invokes it itself.
 */
using UnityEngine.Events;
using UnityEngine;
using UnityEngine.EventSystems;

public class OnPick : MonoBehaviour
{
    public UnityEvent onPick;
}
