/*
 * At scene start, shows the camp only once the first quest is completed, otherwise hides it.
 */
using UnityEngine;

public class EposBaseCampHandler : MonoBehaviour
{
    public Quest FirstQuest;
    public GameObject Camp;

    private void Start()
    {
        if (!QuestManager.Instance.HasCompleted(FirstQuest))
            Camp.SetActive(false);
        else
            Camp.SetActive(true);
    }
}
