/*
 * Keeps UI text counters in sync through a static event. Each counter subscribes on Start and
 * unsubscribes on destroy, and UpdateAll fires the event 0.2 seconds later from a coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using System;

public class Counter : MonoBehaviour
{
    enum CountTypes 
    { 
        Coins,
        Enemies,
        ObjBox
    }
    [SerializeField] private CountTypes countType;
    [SerializeField] private ObjectBox toCount;
    public static event Action UpdateCounters;
    void Start()
    {
        UpdateCounters += UpdateMe;
        // The first refresh is scheduled after 0.2 seconds, and UpdateAll then waits another 0.2
        // seconds.
        Invoke("LateStart", 0.2f);
    }

    private void LateStart()
    {
        UpdateAll();
    }

    private void OnDestroy()
    {
        UpdateCounters -= UpdateMe;
    }
    public static void UpdateAll()
    {
        // A static method has no component of its own to run a coroutine on, so it borrows GM's.
        GM.gM.StartCoroutine(IE_UpdateAll());
    }

    public static IEnumerator IE_UpdateAll()
    {
        
        yield return new WaitForSeconds(0.2f);
        UpdateCounters?.Invoke();
    }
    void UpdateMe()
    {

        switch (countType)
        {
            case CountTypes.Coins:
                // Shows collected coins over the total, e.g. 3/5, from GotToHere's static counts;
                // the other count types leave the text unchanged.
                GetComponent<TextMeshProUGUI>().text = GotToHere.n_GreenGotToHere + "/" + GotToHere.n_GotToHere;
                break;
            case CountTypes.Enemies:
                break;
            case CountTypes.ObjBox:
                break;
            default:
                break;
        }
    }
}
