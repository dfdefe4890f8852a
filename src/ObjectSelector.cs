/*
 * Wraps a UI Dropdown that lists GM.gM.IfManu entries after a leading "Nothing" option. The chosen
 * entry's text is published as selectedId and its image as selectedSprite. The list is rebuilt on
 * Start and whenever IfAble.OnChange fires. Select stores the choice, sets the direction indicator
 * sprite and raises OnSelect.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ObjectSelector : MonoBehaviour
{
    Dropdown dp;

    public string selectedId;

    public Sprite selectedSprite;

    [SerializeField]
    Sprite nothin;

    public int selctedIndx;

    [SerializeField]
    SpriteRenderer dirInd;

    public event Action OnSelect;

    void Start()
    {
        dp = GetComponent<Dropdown>();
        UpdateList();
        IfAble.OnChange.AddListener(UpdateList);
        // After 0.3 s, if the dropdown is still at index 0, that index is selected so "Nothing" is
        // applied and OnSelect fires.
        Invoke("lateStart", 0.3f);
    }

    void lateStart()
    {
        if (dp.value == 0)
            Select(0);
    }

    void Awake()
    {
    }

    public void UpdateList()
    {
        dp = GetComponent<Dropdown>();
        dp.options.Clear();
        for (var i = 0; i < GM.gM.IfManu.Count; i++) 
        {
            // Each IfManu entry supplies the option text from Item2 and the image from Item1.
            Dropdown.OptionData option = new Dropdown.OptionData(GM.gM.IfManu[i].Item2, GM.gM.IfManu[i].Item1);
            dp.options.Add(option);
        }
        Dropdown.OptionData op = new Dropdown.OptionData("Nothing", nothin);
        // Inserting "Nothing" at index 0 shifts every IfManu entry up by one, so IfManu[0] becomes
        // option 1.
        dp.options.Insert(0, op);

    }

    public void Select(int i)
    {
        // Playback is stopped only when GM.gM.dontPlay is not set.
        if (!GM.gM.dontPlay)
            GM.gM.Stop();
        selctedIndx = i;
        // selectedId is the option's display text, so "Nothing" is recognised by that text alone.
        selectedId = dp.options[i].text;
        if (selectedId == "Nothing")
        {
            dp.captionImage.sprite = nothin;
            dp.captionImage.enabled = true;
        }
        selectedSprite = dp.options[i].image;
        OnSelect.Invoke();
        dirInd.sprite = selectedSprite;
    }
    public void OnMouseOver()
    {
    }


}
