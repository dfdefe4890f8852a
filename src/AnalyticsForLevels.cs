/*
 * Start is empty, so the component does nothing by itself.
 */
using UnityEngine;

public class AnalyticsForLevels : MonoBehaviour
{
    void Start()
    {
       
    }
}
