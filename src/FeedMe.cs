/*
 * Adds each instance to a static total on Start; its trigger handler is empty, and fullFeeders is
 * not changed here.
 */
using UnityEngine;

public class FeedMe : MonoBehaviour
{
    static public int n_ofFeeders;
    static public int fullFeeders;

    void Start()
    {
        n_ofFeeders++;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        
    }
}
