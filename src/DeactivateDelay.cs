/*
 * Turns its object off delay seconds after each time it is enabled.
 */
using UnityEngine;

public class DeactivateDelay : MonoBehaviour
{
    [SerializeField] private float delay;
    private void OnEnable()
    {
        Invoke("Disactivate", delay);
    }

    void Disactivate()
    {
        gameObject.SetActive(false);
    }
}
