/*
 * Sets the AudioSource pitch once, to a random value between min and max.
 */
using UnityEngine;

public class RandomPitchShifter : MonoBehaviour
{
    [SerializeField] float min;
    [SerializeField] float max;
    void Start()
    {
        GetComponent<AudioSource>().pitch = UnityEngine.Random.Range(min, max);
    }

}
