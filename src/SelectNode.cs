/*
 * Acts as a palette button that spawns a node for the node editor to hold. A click spawns a copy
 * of nodeObject at the cursor, but only while the editor holds nothing, and hands it over as the
 * selected object. amm limits how many can be taken. When it runs out, the button shrinks away,
 * and CheckIfDisappeared brings it back if stock returns.
 */
using UnityEngine;

using TMPro;
using UnityEngine.Events;

public class SelectNode : MonoBehaviour
{

    public GameObject nodeObject;
    NodeEditor nodeEditor;
    [SerializeField] AudioClip hoverSound;
    [SerializeField] AudioClip clicksound;

    /// <summary>
    /// A value of -1 means unlimited, with no stock counting and no label.
    /// </summary>
    public int amm = -1;


    public TextMeshProUGUI text;

  [SerializeField] UnityEvent onPick;

    void Awake()
    {
        // The node editor must sit on this object's grandparent.
        nodeEditor = transform.parent.parent.GetComponent<NodeEditor>();
        if (amm != -1)
        {
            UpdateAmmText();
        }


    }

    void OnMouseDown()
    {
        // Gives a click pitch between 0.75 and 1.25.
        GetComponent<AudioSource>().pitch = 1 + (UnityEngine.Random.value - 0.5f) / 2;
        GetComponent<AudioSource>().clip = clicksound;
        GetComponent<AudioSource>().Play();
        if (nodeEditor.selectedNodeObject == null)
        {
            GameObject go = Instantiate(nodeObject, Cursor.cursor.transform.position, Quaternion.identity);
            StartCoroutine(go.GetComponent<Node>().DoSmoothSnap(go.transform));

         
                // The held copy starts with its Node script and 2D collider switched off.
                go.GetComponent<Node>().enabled = false;
                go.GetComponent<Collider2D>().enabled = false;
         


            nodeEditor.selectedNodeObject = go;

            onPick.Invoke();

            if (amm != -1)
            {
              
                    // Links the node back to this button only when stock is limited.
                    go.GetComponent<Node>().sn = this;

                amm--;

                UpdateAmmText();
                if (amm <= 0)
                {
                    // Both calls fire after the same 0.3 s delay. CheckIfDisappeared only acts if
                    // amm has gone back above zero by then.
                    Invoke("DeActivate", 0.3f);

                    Invoke("CheckIfDisappeared", 0.3f);
                }
            }



        }

        // Resets the scale and pops on every click, even when nothing is spawned.
        transform.localScale = Vector3.one;
        GetComponent<SmartPop>().Play();
    }

    void OnMouseEnter()
    {
        GetComponent<AudioSource>().clip = hoverSound;
        // Gives a hover pitch between 0.7 and 1.7.
        GetComponent<AudioSource>().pitch = 1 + UnityEngine.Random.value - 0.3f;
        GetComponent<AudioSource>().Play();
    }
    public void UpdateAmmText()
    {
        if (text)
        {
            text.text = amm.ToString();
        }
    }

    void OnMouseOver()
    {
        if (!Input.GetMouseButton(0))
        {
            transform.localScale = Vector3.one * 1.1f;
        }

    }

    public void DeActivate()
    {
        // Stopping SmartPop first keeps a running pop from scaling the button back up.
        GetComponent<SmartPop>().StopAllCoroutines();

        transform.localScale = Vector3.zero;

    }

    public void CheckIfDisappeared()
    {
        if (amm > 0 && transform.localScale.x < 0.1f)
        {
            transform.localScale = Vector3.one;

            GetComponent<SmartPop>().Play();

        }
    }

    void OnMouseExit()
    {
        transform.localScale = Vector3.one;
    }
}
