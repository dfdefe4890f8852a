/*
 * A node with a part that right-click turns by 90 degrees, storing the result as defRot. Every
 * enabled instance sits in the static all list and puts its rotator back to defRot whenever GM
 * raises OnStop.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class RotatorNode : Node
{
    public Transform rotator;
    public Quaternion defRot;
    public event Action OnRot;

    public static List<RotatorNode> all = new List<RotatorNode>();
    public override void OnDestroy()
    {

        all.Remove(this);
        GM.gM.OnStop -= OnStop;
        base.OnDestroy();
    }
    public override void Awake()
    {
        // The starting rotation is captured only while not playing.
        if (GM.gM.dontPlay)
        {
            defRot = rotator.rotation;
        }
        base.Awake();
    }
    public virtual void OnEnable()
    {
        if (!all.Contains(this))
        {
            all.Add(this);
        }
        // Removing before adding keeps exactly one OnStop handler even when the component is
        // enabled again.
        GM.gM.OnStop -= OnStop;
        GM.gM.OnStop += OnStop;
    }
    void OnStop()
    {
        rotator.rotation = defRot;
    }

    


    public override void OnMouseOver()
    {
        base.OnMouseOver();

        // Locked nodes still get the base hover and click handling but can't be rotated.
        if (isLoked)
        {
            return;
        }
        if (Input.GetMouseButtonDown(1))
        {

            rotator.transform.Rotate(new Vector3(0,0,90));

            GetComponent<SmartPop>().Play();
            defRot = rotator.rotation;
            OnRot?.Invoke();
            if (!GM.gM.dontPlay)
            {
                GM.gM.Stop();
            }
            AudioManager.PlayClip("NodeTurn",1,1,0.05f);

            OnChange();

        }
    }

    public void InvokeOnRot()
    {
        OnRot?.Invoke();
    }
}
