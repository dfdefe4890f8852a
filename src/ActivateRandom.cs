/*
 * Shows one randomly picked object from the array and hides the others; Start picks once, then
 * picks again when shaffelOnStart is set.
 */
using UnityEngine;

public class ActivateRandom : MonoBehaviour
{
    [SerializeField] GameObject[] objs;
    /// <summary>
    /// Static, so the previous pick is shared by every ActivateRandom in the scene.
    /// </summary>
    public static int last;
    public bool dontShowOnStart;
    public bool shaffelOnStart = true;
    void Start()
    {
        Act();
        if (shaffelOnStart)
        {
            Act();
        }
    }

    void Act()
    {
        if (dontShowOnStart && GM.gM.dontPlay)
        {
            return;
        }
        int rand = Random.Range(0, objs.Length);
        // A repeat of last is rerolled by recursion, unless the array has one entry and a repeat
        // is the only choice.
        if (rand != last || objs.Length == 1)
        {
            objs[rand].SetActive(true);
            for (int i = 0; i < objs.Length; i++)
            {
                if (rand != i)
                {
                    objs[i].SetActive(false);
                }
            }
            last = rand;
        }
        else
        {
            Act();
        }

    }
}
