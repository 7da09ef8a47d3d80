using UnityEngine;

/// <summary>
/// Something arrows can hit. The first arrow whose collider enters it marks it Hit and sends OnHit
/// to its object (after OnHitWithExplosiveArrow for an explosive arrow); the owner clears Hit when
/// the target may be hit again.
/// </summary>
public class ArrowTarget : MonoBehaviour
{
	public bool DestroyOnHit = false;
	public bool UsedInBowChallenge = false;

	[HideInInspector]
	public bool Hit = false;

	void OnTriggerEnter(Collider pOther)
	{
		OnArrowEnter(pOther);
	}

	void OnCollisionEnter(Collision pCollision)
	{
		OnArrowEnter(pCollision.collider);
	}

	void OnArrowEnter(Collider pOther)
	{
		Arrow pArrow = pOther.GetComponent<Arrow>();
		if (Hit || pArrow == null)
			return;

		Hit = true;
		if (pArrow.ArrowType == Arrow.ArrowTypes.Explosive)
			SendMessage("OnHitWithExplosiveArrow", SendMessageOptions.DontRequireReceiver);
		SendMessage("OnHit", SendMessageOptions.DontRequireReceiver);

		if (DestroyOnHit)
			Destroy(gameObject);
	}

	/// <summary>
	/// Bounces the arrow off: thrown back against its flight (its launcher's forward) and a little
	/// up, then left to gravity.
	/// </summary>
	public static void Deflect(Collider pArrowCollider)
	{
		Rigidbody pBody = pArrowCollider.attachedRigidbody;
		pBody.isKinematic = false;
		pBody.useGravity = true;
		pBody.velocity = -pArrowCollider.transform.parent.forward * 8.0f + Vector3.up * 3.0f;
	}
}
