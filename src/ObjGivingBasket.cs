using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ObjGivingBasket : MonoBehaviour
{
    [SerializeField]
    GameObject prefab;
    [SerializeField]
    GameObject obj;

    void Start()
    {
        StartCoroutine(CheckIfDesroied());
    }

    /// <summary>
    /// Respawns the prefab a frame after the held object is gone.
    /// </summary>
    IEnumerator CheckIfDesroied()
    {
        while(true)
        {
            while (obj != null)
                yield return new WaitForEndOfFrame();
            obj = Instantiate(prefab, transform.position, Quaternion.identity);
            obj.transform.SetParent(transform.parent);
        }
    }
}
