using System;
using System.Linq;
using UnityEngine;

public class EndWebDemoTrigger : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        // Matches any collider whose name contains "Player"; dead players are ignored.
        if ( ! other.name.Contains("Player") ) return;
        if ( WorldGame.Instance.Player.Character.IsDead ) return;

        UIRoot.Instance.FadeToBlack(1);
        UIRoot.Instance.OpenPage("EndWebDemoPage");
    }
}
