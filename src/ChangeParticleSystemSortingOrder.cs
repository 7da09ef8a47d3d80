/*
 * Sets the particle system renderer's sorting order once at start.
 */
using UnityEngine;

public class ChangeParticleSystemSortingOrder : MonoBehaviour
{
    public int NewSortingOrder;

	void Start ()
	{
	    GetComponent<ParticleSystem>().renderer.sortingOrder = NewSortingOrder;
	}
}
