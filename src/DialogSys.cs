/*
 * Steps through a list of dialog stages, each showing a profile image, typing its text through
 * Helpers.SmoothWrite and switching on an optional object. The previous stage's object is switched
 * off, and past the last stage the dialog object deactivates itself.
 */
using TMPro;
using UnityEngine.UI;
using UnityEngine;

[System.Serializable]
public class DialogStage
{
    public Sprite profile;
    [TextArea]public string text;
    public GameObject toActivate;
}
public class DialogSys : MonoBehaviour
{
    [SerializeField] DialogStage[] stages;
    [SerializeField] Image profileUI;
    [SerializeField] TextMeshProUGUI textUI;
    /// <summary>
    /// Starts at -1, so the first LoadNextStage, run by Start, shows stage 0.
    /// </summary>
    int activeStage = -1;
    void Start()
    {
        LoadNextStage();
    }

    public void LoadNextStage()
    {
        if (Helpers.IsIndxInRange(stages, activeStage + 1))
        {
            activeStage++;
            // On stage 0 this passes -1, which the range check ignores.
            DiactivateStage(activeStage - 1);
            profileUI.sprite = stages[activeStage].profile;
            // Stops a line still being typed, so two writers don't mix into the text.
            textUI.StopAllCoroutines();
            Helpers.SmoothWrite(textUI, stages[activeStage].text);
            if (stages[activeStage].toActivate != null)
            {
                stages[activeStage].toActivate.SetActive(true);
            }
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    public void DiactivateStage(int stage)
    {
        if (Helpers.IsIndxInRange(stages, stage))
        {
            if (stages[stage].toActivate != null)
            {
                stages[stage].toActivate.SetActive(false);
            }
        }
    }
}
