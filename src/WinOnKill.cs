using UnityEngine;

/// <summary>
/// An enemy. Killing the last counted one wins; one marked loseOnKill is not counted and loses
/// when killed.
/// </summary>
public class WinOnKill : MonoBehaviour
{
    public static int n_ofEnemies;
    public static int enemiesKilled;

    public bool loseOnKill;

    void Start()
    {
        if (!loseOnKill)
            n_ofEnemies++;
    }

    public void Kill()
    {
        if (loseOnKill)
        {
            GM.gM.Lose();
            return;
        }

        enemiesKilled++;
        Destroy(gameObject);

        if (enemiesKilled >= n_ofEnemies)
            GM.gM.Win();
    }
}
