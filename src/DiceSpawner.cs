/*
 * Creates one copy of prefab c each time the game manager's start event fires.
 */
using UnityEngine;

public class DiceSpawner : MonoBehaviour
{
    public GameObject c;

    void Start()
    {
        GM.gM.onStart += Spawn;
    }

    void Spawn()
    {
        Instantiate(c);
    }
}
