/*
 * Replaces n_ofGoods randomly chosen instances with the good prefab. Each instance joins a shared
 * static list in Start, and the last to start becomes the manager. After 0.1 s, only the manager
 * does the swap, by which time every instance has registered.
 */
using System.Collections.Generic;
using UnityEngine;

public class RandGoodBoy : MonoBehaviour
{
    public static List<RandGoodBoy> randGoods = new List<RandGoodBoy>();
    public int n_ofGoods = 2;
    public static RandGoodBoy randGoodManager;

    [SerializeField] GameObject good;
    void Awake()
    {
        // Empties the static list on every Awake, so entries left from an earlier scene load never
        // carry over.
        randGoods.Clear();
    }
    void Start()
    {

        randGoods.Add(this);
        randGoodManager = this;

        Invoke("DoRandom", 0.1f);
    }

    void DoRandom()
    {
        if (randGoodManager == this)
        {
            print(randGoods.Count);
            for (int i = 0; i < n_ofGoods; i++)
            {
                RandGoodBoy chosen = randGoods[UnityEngine.Random.Range(0, randGoods.Count)];
                // Removing the chosen entry keeps it from being picked twice.
                randGoods.Remove(chosen);
                // An instance that would not cause a loss is counted as an enemy, so the count
                // drops by one once it is destroyed.
                if (!chosen.GetComponent<WinOnKill>().loseOnKill)
                {
                    WinOnKill.n_ofEnemies--;
                }

                Instantiate(good, chosen.transform.position, chosen.transform.rotation).transform.SetParent(transform.parent);
                Destroy(chosen.gameObject);
            }
        }
    }

}
