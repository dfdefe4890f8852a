/*
 * Holds two serialized UnityEvents for pick and drop; nothing here invokes them.
 */
using UnityEngine;
using UnityEngine.Events;

public class PickEvents : MonoBehaviour
{
    [SerializeField] private UnityEvent OnPick;
    [SerializeField] private UnityEvent OnDrop;

}
