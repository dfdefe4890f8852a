/*
 * Shows a map chest in one of three states: 0 locked, 1 unlocked, 2 opened. Awake restores the
 * opened state from PlayerPrefs, or unlocks the chest when level openOnLevelId is finished;
 * otherwise state keeps its serialized value and SetState is not called. Clicking an unlocked
 * chest activates up to three level buttons with their unlocked sprite and a pop, opens the chest,
 * shows objectToActivate, plays a sound and saves the opened flag. Later loads then go straight to
 * state 2.
 */
using UnityEngine;

public class MapBox : MonoBehaviour
{
    public int state;

    [SerializeField] Sprite lockedSprite;
    [SerializeField] Sprite unlockedSprite;
    [SerializeField] Sprite openSprite;

    [SerializeField] int openOnLevelId;

    [SerializeField] GameObject objectToActivate;

    [SerializeField] LevelButt nextButt;
    [SerializeField] LevelButt nextButt2;
    [SerializeField] LevelButt nextButt3;

    void Awake()
    {
        // The key holds one flag per level id, such as "MapBoxOpened_5", and a saved flag takes
        // priority over level completion.
        if (PlayerPrefs.GetInt("MapBoxOpened_" + openOnLevelId) == 1)
        {
            SetState(2);
            ActivateObject();
        }
        else if (LevelManager.IsLevelFinished(openOnLevelId))
        {
            SetState(1);
        }
    }

    /// <summary>
    /// Values other than 0, 1 and 2 are stored in state but leave the sprite unchanged.
    /// </summary>
    public void SetState(int s)
    {
        state = s;
        
        if (s == 0)
        {
            GetComponent<SpriteRenderer>().sprite = lockedSprite;
        }
        else if (s == 1)
        {
            GetComponent<SpriteRenderer>().sprite = unlockedSprite;
        }
        else if (s == 2)
        {
            GetComponent<SpriteRenderer>().sprite = openSprite;
        }
    }

    private void OnMouseDown()
    {
        // Only the unlocked state reacts, so locked and already-open chests ignore clicks.
        if (state == 1)
        {
            GetComponent<SmartPop>().Play();

            // Each button is optional, and a null slot is simply skipped.
            if (nextButt != null)
                nextButt.active = true;
            if (nextButt != null)
                nextButt.sr.sprite = nextButt.unlocked;
            if (nextButt != null)
                nextButt.GetComponent<SmartPop>().Play();
            
            if (nextButt2 != null)
                nextButt2.active = true;
            if (nextButt2 != null)
                nextButt2.sr.sprite = nextButt2.unlocked;
            if (nextButt2 != null)
                nextButt2.GetComponent<SmartPop>().Play();
            
            if (nextButt3 != null)
                nextButt3.active = true;
            if (nextButt3 != null)
                nextButt3.sr.sprite = nextButt3.unlocked;
            if (nextButt3 != null)
                nextButt3.GetComponent<SmartPop>().Play();
            
            SetState(2);
            
            ActivateObject();
            
            AudioManager.PlayClip("MapBoxOpen");
            
            // Keyed by the level id, so the state 2 branch in Awake finds this flag on the next
            // load.
            PlayerPrefs.SetInt("MapBoxOpened_" + openOnLevelId, 1);
        }
    }

    void ActivateObject()
    {
        objectToActivate?.SetActive(true);
    }
    
    private void OnMouseOver()
    {
        // Hover enlarges the chest by 5% only while it is clickable; exit sets the scale to
        // exactly one on every axis whatever the state.
        if (state == 1)
        {
            transform.localScale = Vector3.one * 1.05f;
        }
    }

    private void OnMouseExit()
    {
        transform.localScale = Vector3.one;
    }
}
