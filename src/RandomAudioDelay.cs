/*
 * Plays the attached AudioSource once, after a delay picked at random between min and max seconds.
 */
using UnityEngine;

public class RandomAudioDelay : MonoBehaviour
{
    [SerializeField] float min;
    [SerializeField] float max;
    void Start()
    {
        Invoke("Play", UnityEngine.Random.Range(min, max));
    }
    void Play()
    {

        GetComponent<AudioSource>().Play();
    }


}
