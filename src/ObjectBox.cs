/*
 * Counts objects that enter its trigger. Each box adds itself to a static count 0.1 seconds after
 * Start, and an entering IfAble object has its collider turned off and, by default, is destroyed.
 * A matching id raises the box's count and OnObjAdd, and the box is filled when the count reaches
 * the required number. Once the filled boxes reach the box total, GM.gM.Win runs; going past
 * maxObjs, or a wrong id when loseOnWrongItem is set, calls GM.gM.Lose.
 */
using UnityEngine;
using TMPro;
using UnityEngine.Events;

public class ObjectBox : MonoBehaviour
{
    [SerializeField] private string objID;
    public int objsInBox;
    public int reqObjsInBox;
    /// <summary>
    /// Static, so these counts cover every box in the scene.
    /// </summary>
    public static int n_ofBuskets;
    public static int n_ofFilledBuskets;
    [SerializeField] GameObject objGra;
    [SerializeField] Transform objGraPoint;
    [SerializeField] TextMeshPro textMesh;
    [SerializeField] UnityEvent OnObjAdd = new UnityEvent();
    public int maxObjs = 999999;
    [SerializeField] bool loseOnWrongItem;
    [SerializeField] bool destroyAddedObj = true;

    void Start()
    {
        Invoke("LateStart",0.1f);
    }

    void LateStart()
    {
        n_ofBuskets++;
        UpdateText();
    }

    void UpdateText()
    {
        if (textMesh != null)
        {
            // Shown as, for example, 2/3 for two of three required objects.
            textMesh.text = objsInBox + "/" + reqObjsInBox;
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {  
        if (CamController.IsMouse == true)
        {
            return;
        }
        print(n_ofFilledBuskets + " " + n_ofBuskets);
        if (collision.transform.GetComponent<IfAble>() != null){
            // Turned off first, so an object that is kept in the scene cannot enter again.
            collision.transform.GetComponent<Collider2D>().enabled = false;
            if (destroyAddedObj)
            {
                Destroy(collision.gameObject);
            }
            if (collision.transform.GetComponent<IfAble>().id == objID)
            {
                objsInBox++;
                OnObjAdd.Invoke();
                // Uses ==, so the filled count rises once, on the exact hit, and later matching
                // objects don't raise it again.
                if (objsInBox == reqObjsInBox)
                {
                    n_ofFilledBuskets++;
                    if (destroyAddedObj)
                    {
                        Destroy(collision.gameObject);
                    }
                    else
                    {
                        print(77777777);
                        collision.transform.GetComponent<Collider2D>().enabled = false;
                    }

                }
                // Checked on every matching entry, so with two boxes both must be filled before a
                // win.
                if (n_ofFilledBuskets >= n_ofBuskets)
                {
                    GM.gM.Win();
                }

                // The default of 999999 allows that many objects before a loss.
                if (objsInBox > maxObjs)
                {
                    GM.gM.Lose();
                }
            }
            else
            {
                if (loseOnWrongItem)
                {
                    GM.gM.Lose();
                }
            }
        }
        UpdateText();
    }

    void AddObjGra()
    {
        // Spawns objGra within one unit of objGraPoint and parents it to the box.
        Instantiate(objGra, (Vector2)objGraPoint.position + Random.insideUnitCircle, Quaternion.identity).transform.SetParent(transform);
    }
}
