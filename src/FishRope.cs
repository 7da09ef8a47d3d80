/*
 * Component with a single public LineRenderer reference and no behaviour.
 */
using UnityEngine;

public class FishRope : MonoBehaviour {

	public LineRenderer Line;

}
