/*
 * Each time the object is enabled, fires the Do event after delay seconds.
 */
using UnityEngine;
using UnityEngine.Events;

public class RunEventDelay : MonoBehaviour
{
    [SerializeField] UnityEvent Do;
    [SerializeField] float delay;

    void OnEnable()
    {
        Invoke("RunEvent", delay);
    }

    void RunEvent()
    {
        Do?.Invoke();
    }
}
