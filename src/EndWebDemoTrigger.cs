using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class EndWebDemoTrigger : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        // Matches any collider whose name contains "Player"; dead players are ignored.
        if ( ! other.name.Contains("Player") ) return;
        if ( WorldGame.Instance.Player.Character.IsDead ) return;

        StartCoroutine(EndDemo());
    }

    // In the order the chest view opens: world input off, fade to black, then the end page as the fade clears.
    private IEnumerator EndDemo()
    {
        WorldGame.Instance.Cam.InputEnabled = false;
        UIRoot.Instance.FadeToBlack(1);
        yield return new WaitForSeconds(1);
        UIRoot.Instance.OpenPage("EndWebDemoPage");
        UIRoot.Instance.FadeToTransparent(1);
    }
}
