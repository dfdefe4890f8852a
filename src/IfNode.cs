/*
 * Branches the node program on what lies around the brain. Each of four directional check ids,
 * when non-empty, is tested by a short raycast near the far edge of the neighbouring tile, and
 * every set check must pass. Run picks the true or false connection and hands it the brain, or
 * marks the brain finished when that branch is unconnected, then spawns the vFX or xFX effect.
 * UpdateCheckId copies the selector's chosen id into the one side the rotator faces, and it reruns
 * on rotation, on game start and on selection.
 */
using UnityEngine;

public class IfNode : RotatorNode, I3WayNode
{
    /// <summary>
    /// Successor for each outcome; a null branch ends the brain's run instead of continuing.
    /// </summary>
    public Node ConnToTrue;
    public Node ConnToFalse;

    public Node connToTrue { get => ConnToTrue; set => ConnToTrue = value; }
    public Node connToFalse { get => ConnToFalse; set => ConnToFalse = value; }

    /// <summary>
    /// Each id is either empty, which skips that side, or "Nothing", "Anything", or an IfAble id to
    /// match.
    /// </summary>
    public string upCheckId;
    public string rightCheckId;
    public string downCheckId;
    public string leftCheckId;
    
    [SerializeField] GameObject UI;

    public ObjectSelector objectSelector;
    
    /// <summary>
    /// Ray length for each side check; added to the 0.9 offset, each probe ends exactly one unit
    /// from the brain.
    /// </summary>
    const float checkDis = 0.1f;

    /// <summary>
    /// Empty ids skip a side. "Nothing" passes only when the ray finds no collider, and "Anything"
    /// passes on any hit. Any other id must equal the hit's IfAble id once its bracketed part is
    /// removed. Example: upCheckId "Box" with a hit id "Box (2)" gives "Box" and passes.
    /// </summary>
    bool IsTrue()
    {
        if (upCheckId != "")
        { 
            // The ray starts 0.9 units from the brain centre and covers the span out to 1.0 units,
            // so only colliders at the neighbouring tile's edge are seen.
            RaycastHit2D hit =
                Physics2D.Raycast(brain.transform.position + Vector3.up * 0.9f,
                    Vector3.up, checkDis, GM.gM.IfAbleLayer);

            if (hit.collider != null)
            {
                var ifAble = hit.collider.GetComponent<IfAble>();
                
                if (ifAble == null)
                    return false;
                
                if (upCheckId == "Nothing")
                    return false;

                string id = ifAble.id;
                id = RemoveBetweenBrackets(id);
                
                if (id != upCheckId && upCheckId != "Anything")
                    return false;
            }
            else
            {
                if (upCheckId != "Nothing")
                    return false;
            }
        }
        
        if (rightCheckId != "")
        { 
            RaycastHit2D hit =
                Physics2D.Raycast(brain.transform.position + Vector3.right * 0.9f,
                    Vector3.right, checkDis, GM.gM.IfAbleLayer);

            if (hit.collider != null)
            {
                if (rightCheckId == "Nothing")
                    return false;
                
                string id = hit.collider.GetComponent<IfAble>().id;
                id = RemoveBetweenBrackets(id);
                
                if (id != rightCheckId && rightCheckId != "Anything")
                    return false;
            }
            else
            {
                if (rightCheckId != "Nothing")
                    return false;
            }
        }
        
        if (downCheckId != "")
        {
            RaycastHit2D hit =
                Physics2D.Raycast(brain.transform.position + Vector3.down * 0.9f,
                    Vector3.down, checkDis, GM.gM.IfAbleLayer);

            if (hit.collider != null)
            {
                if (downCheckId == "Nothing")
                    return false;
                
                string id = hit.collider.GetComponent<IfAble>().id;
                id = RemoveBetweenBrackets(id);
                
                if (id != downCheckId && downCheckId != "Anything")
                    return false;
            }
            else
            {
                if (downCheckId != "Nothing")
                    return false;
            }
        }
        
        if (leftCheckId != "")
        {
            RaycastHit2D hit =
                Physics2D.Raycast(brain.transform.position + Vector3.left * 0.9f,
                    Vector3.left, checkDis, GM.gM.IfAbleLayer);

            if (hit.collider != null)
            {
                if (leftCheckId == "Nothing")
                    return false;
                
                string id = hit.collider.GetComponent<IfAble>().id;
                id = RemoveBetweenBrackets(id);
                
                if (id != leftCheckId && leftCheckId != "Anything")
                    return false;
            }
            else
            {
                if (leftCheckId != "Nothing")
                    return false;
            }
        }
        
        return true;
    }

    [SerializeField] GameObject vFX;
    [SerializeField] GameObject xFX;
    
    public override void Run()
    {
        // The effect uses the same condition as the branch below and is placed one rotator-right
        // unit from the brain.
        Instantiate(IsTrue() ? vFX : xFX, brain.transform.position + rotator.right, Quaternion.identity);

        if (IsTrue())
        {
            AudioManager.PlayClip("ObserverTrue", 0.125f * 3.7333333333f);
            
            if (connToTrue != null)
            {
                brain.nextNode = connToTrue;
                connToTrue.brain = brain;
            }
            else
            {
                // With no connection on this branch, the program run ends here.
                brain.isFinished = true;
            }
        }
        else
        {

            AudioManager.PlayClip("ObserverFalse", 0.125f * 3.7333333333f);
            
            if (connToFalse != null)
            {
                brain.nextNode = connToFalse;
                connToFalse.brain = brain;
            }
            else
            {
                brain.isFinished = true;
            }
        }

        StartCoroutine(Pop());
    }

    public override void OnEnable()
    {
        OnRot += UpdateCheckId;
        // Removing before adding stops repeated enables from subscribing UpdateCheckId to onStart
        // twice.
        GM.gM.onStart -= UpdateCheckId;
        GM.gM.onStart += UpdateCheckId;
        objectSelector.OnSelect += UpdateCheckId;
        
        base.OnEnable();
    }

    void UpdateCheckId()
    {
        // Rounded to whole degrees, so a rotation off by a rounding error still faces its side.
        float z = Mathf.Round(rotator.eulerAngles.z) % 360;
        // Angle 0 faces right, 90 up, 180 left and 270 down, and every other side is cleared, so
        // at most one side is ever checked. Example: 359.6 rounds to 360, and % 360 maps it to 0,
        // the right side.
        if (z == 0)
            rightCheckId = objectSelector.selectedId;
        else
            rightCheckId = "";
        
        if (z == 270)
            downCheckId = objectSelector.selectedId;
        else
            downCheckId = "";
        
        if (z == 180)
            leftCheckId = objectSelector.selectedId;
        else
            leftCheckId = "";
        
        if (z == 90)
            upCheckId = objectSelector.selectedId;
        else
            upCheckId = "";
    }

    public override void OnDestroy()
    {
        // Drops the onStart subscription so the game manager stops calling into this destroyed
        // node.
        GM.gM.onStart -= UpdateCheckId;

        base.OnDestroy();
    }

    public void ShowUI(bool b) => UI.SetActive(b);
    
    /// <summary>
    /// Removes everything from the first open bracket to the last close bracket, then collapses
    /// whitespace runs to one space and trims the ends.
    /// </summary>
    public static string RemoveBetweenBrackets(string text)
    {
        // Example: "Box (1)" becomes "Box " after this step and "Box" after the trim.
        text = System.Text.RegularExpressions.Regex.Replace(text, @"\(.*\)", "");
        text = System.Text.RegularExpressions.Regex.Replace(text, @"\s+", " ");
        return text.Trim();
    }
}
