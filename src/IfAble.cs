/*
 * Tags an object with an id and an icon. Then, 0.2 seconds after Start, it adds the icon paired
 * with the id passed through IfNode.RemoveBetweenBrackets to GM.gM.IfManu, unless showInList is
 * off, and raises the static OnChange event.
 */
using UnityEngine;
using UnityEngine.Events;

public class IfAble : MonoBehaviour
{
    public static UnityEvent OnChange = new UnityEvent();
    [SerializeField] private bool showInList = true;
    public string id; 
    [SerializeField] Sprite icon;
    void Start()
    {
        Invoke("LateStart", 0.2f);
    }

    void LateStart()
    {
        // The Contains check keeps duplicate pairs out when several objects share an icon and id.
        if (showInList && GM.gM.IfManu.Contains((icon, IfNode.RemoveBetweenBrackets(id))) == false)
        {
            GM.gM.IfManu.Add((icon, IfNode.RemoveBetweenBrackets(id)));
        }
        OnChange.Invoke();
    }

    private void OnDestroy()
    {
        
    }

    public void SetID(string _id)
    {
        id = _id;
    }
    public void SetIDIcon(Sprite _id)
    {
        icon = _id;
    }
}
