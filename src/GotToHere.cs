/*
 * A pickup that starts red and adds itself to a static total. When a Player-tagged collider enters
 * during play with CamController.IsMouse off, it turns green, plays a coin sound, raises the green
 * count, refreshes counters, optionally spawns an effect and deactivates. Collecting the last one
 * calls GM.gM.Win.
 */
using UnityEngine;

public class GotToHere : MonoBehaviour
{
    public static int n_GotToHere;
    public static int n_GreenGotToHere;
    [SerializeField] GameObject SpawnOnGreen;
    [SerializeField] GameObject hue;
    void Start()
    {
        n_GotToHere++;
        GetComponent<SpriteRenderer>().color = Color.red;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (GM.gM.dontPlay == true)
        {
            return;
        }
        if (collision.tag == "Player")
        {
            if (CamController.IsMouse == false)
            {
                // The int overload of Range excludes 5, so one of Coin1 to Coin4 plays.
                AudioManager.PlayClip("Coin" + Random.Range(1, 5));
                n_GreenGotToHere++;
                GetComponent<SpriteRenderer>().color = Color.green;
                print(n_GreenGotToHere + " " + n_GotToHere);
                GetComponent<Collider2D>().enabled = false;
                Counter.UpdateAll();
                if (SpawnOnGreen != null)
                {
                    GameObject star =Instantiate(SpawnOnGreen, transform.position, Quaternion.identity);
                    // The spawned effect copies the _HSLAAdjust vector from hue's material, so its
                    // colour matches.
                    star.GetComponent<Renderer>().material.SetVector("_HSLAAdjust", hue.GetComponent<Renderer>().material.GetVector("_HSLAAdjust"));
                }
                if (n_GotToHere <= n_GreenGotToHere)
                {
                    GM.gM.Win();
                }
                gameObject.SetActive(false);
            }
            
        }
    }
}
