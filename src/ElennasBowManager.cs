/*
 * At scene start, shows both bow objects, then hides them together only when the prologue quest is
 * complete and the bow quest is not. Every other combination leaves them visible.
 */
using UnityEngine;

public class ElennasBowManager : MonoBehaviour
{
    public Quest PrologueQuest;
    public Quest BowQuest;

    public GameObject Bow1;
    public GameObject Bow2;

    private void Start()
    {
        // The bows are shown first, so returning early before the prologue is complete leaves them
        // visible.
        EnableBowsBack();

        // check if first prologue quest is done
        if ( ! QuestManager.Instance.HasCompleted(PrologueQuest)) return;

        bool hasElibsBow = QuestManager.Instance.HasCompleted(BowQuest);

        // already have elibs bow
        if ( hasElibsBow ) EnableBowsBack();
        // not finished yet
        else DisableBowsBack();
    }

    private void DisableBowsBack()
    {
        Debug.LogWarning("DisableBowsBack");
        Bow1.SetActive(false);
        Bow2.SetActive(false);
    }

    private void EnableBowsBack()
    {
        Debug.LogWarning("EnableBowsBack");
        Bow1.SetActive(true);
        Bow2.SetActive(true);
    }
}
