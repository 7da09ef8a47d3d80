/*
 * Shows a dialog when the character the player controls enters the trigger, then destroys or
 * toggles this trigger object.
 */
using UnityEngine;

public class DialogTrigger : MonoBehaviour
{
    public Dialog DialogToShow;
    public bool Deactivate;
    public bool DestroyAfter;

    void OnTriggerEnter(Collider kCollider)
    {
        // Normally only the Player collider counts; while Elenna is player-controlled only her
        // collider does.
        if (!WorldGame.Instance.ElennaNPC.IsControlledByPlayer() && !kCollider.name.Contains("Player")) return;
        if (WorldGame.Instance.ElennaNPC.IsControlledByPlayer() && !kCollider.name.Contains("Elenna")) return;

        DialogsManager.Instance.ShowDialog(DialogToShow);

        if (DestroyAfter)
        {
            Destroy(gameObject);
        }
        else
        {
            // Deactivate hides the trigger; otherwise it stays active and can fire again.
            gameObject.SetActive(!Deactivate);
        }
    }
}
