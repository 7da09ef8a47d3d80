/*
 * Moves an arrow by hand on each physics step. Each frame it sweeps a ray over the path since the
 * last frame to find hits. On impact the arrow sticks, plays a puff and sound that depend on the
 * surface, and explodes if it is explosive. A protective bubble destroys the arrow outside bow
 * challenges, and an arrow with no hit after 2 seconds removes itself.
 */
using UnityEngine;

public class Arrow : MonoBehaviour {

	public enum ArrowTypes
	{
		Normal,
		Explosive
	}
	
	public ArrowTypes	ArrowType;
	[HideInInspector]
	public bool			Used;

	private float m_fSpeed;
	private float m_fWeight;
	private Vector3 m_kVel = new Vector3(5.0f, 0.0f, 0.0f);
	public LayerMask GroundLayer;
			
	public GameObject	ArrowExplosionPrefab;
	private static readonly float	EXPLOSION_RADIUS = 25.0f;
	
	private static bool ProtectiveArrowBubbleAdviceShown = false;
		
	private Vector3		prevPos;
	
	private void Awake()
	{
		Invoke("DestroyIfUnused", 2.0f);
		
		if(ArrowType == ArrowTypes.Normal)
		{
			m_fSpeed = 75.0f;
			m_fWeight = 3.0f;
		}
		else if(ArrowType == ArrowTypes.Explosive)
		{
			m_fSpeed = 25.0f;
			m_fWeight = 10.0f;
		}
	}
	
	void Start()
	{
		prevPos = transform.position;
	}

	void DestroyIfUnused()
	{
		if(!Used)
			Destroy(gameObject);
	}
	
	public void OnImpact(GameObject kTarget)
	{
		// Setting Used first stops FixedUpdate, Update and OnCollisionEnter from handling the
		// arrow again.
		Used = true;
		
		rigidbody.velocity = Vector3.zero;
		// Parenting makes the arrow move with what it hit; rocks are left out.
		if(kTarget.tag != "Rock")
			rigidbody.transform.parent = kTarget.transform;
		
		Destroy(transform.GetChild(0).GetChild(0).gameObject, 0.3f);
		Destroy(gameObject, 3.0f);
		
		
		// Only rock hits on arrows without gravity are deflected; this returns before the arrow
		// turns kinematic and before any explosion.
		if(kTarget.tag == "Rock" && !rigidbody.useGravity)
		{
			Effects.AddCachedEffect(rigidbody.position, EposEffects.Instance.RockPuff, 2.0f, true);
			GameAudioManager.Instance.PlaySound("arrow_rock", 0.6f);
			
			ArrowTarget.Deflect(collider);
			return;
		}
	
		if(kTarget.tag == "Grass")
		{	
			Effects.AddCachedEffect(rigidbody.position, EposEffects.Instance.GrassPuff, 2.0f, true);
			GameAudioManager.Instance.PlaySound("arrow_paper", 0.36f);
		}
		else if(kTarget.tag == "Wood")
		{	
			Effects.AddCachedEffect(rigidbody.position, EposEffects.Instance.WoodPuff, 2.0f, true);
			GameAudioManager.Instance.PlaySound("arrow_wood");
		}
		else if(kTarget.tag == "Dirt")
		{	
			Effects.AddCachedEffect(rigidbody.position, EposEffects.Instance.DirtPuff, 2.0f, true);
			GameAudioManager.Instance.PlaySound("arrow_ground");
		}
		else
		{
			Effects.AddCachedEffect(rigidbody.position, EposEffects.Instance.GenericPuff, 2.0f, true);
			GameAudioManager.Instance.PlaySound("arrow_ground");
		}
		
		rigidbody.isKinematic = true;
		
		if(ArrowType == ArrowTypes.Explosive)
		{
			GameAudioManager.Instance.PlaySoundRange("explosive_arrow",2);
			Instantiate(ArrowExplosionPrefab, transform.position, Quaternion.identity);
			CameraManager.Instance.StartShake(CameraManager.ShakeTypes.Random, 0.03f, 0.1f, 0.1f, 0.1f);
			
			Destroy(Instantiate(EposEffects.Instance.ExplosiveArrowEffect, transform.position, Quaternion.identity), 3.0f);
			
			Destroy(gameObject);
		}
		
		// Disabling the component stops both Update and FixedUpdate.
		enabled = false;
	}
	
	
	private void FixedUpdate()
	{
		if(Used)
			return;

		float fTime = Time.deltaTime;
		// Moves along the parent's forward axis, so the arrow needs a parent; downward velocity
		// grows by m_fWeight per second, e.g. 3 for a normal arrow.
		rigidbody.position += transform.parent.forward * m_fSpeed * fTime;
		rigidbody.velocity += Vector3.down * m_fWeight * fTime;
	
		// Spins about the local X axis by 5 degrees per second.
		Quaternion lookRotation = Quaternion.Euler(m_kVel * fTime);
		rigidbody.MoveRotation(rigidbody.rotation * lookRotation);
	}
	
	private void OnCollisionEnter(Collision theCollision)
	{
		if(Used)
			return;

		if(theCollision.collider.gameObject.layer == 11)
		{
			OnImpact(theCollision.collider.gameObject);
			return;
		}
	}
	
	void Update()
	{
		if(Used)
			return;

		// Point 1.2 units down the local up axis; the ray from prevPos to it covers the path
		// travelled since the last frame.
		Vector3 curPos = rigidbody.transform.TransformPoint(Vector3.up * -1.2f); 
		Vector3 dir = (curPos - prevPos);
		
		Vector3 posDir = dir.normalized;
		Debug.DrawRay(prevPos, dir, Color.red, 1.0f);

		RaycastHit[] hits = WorldGame.Instance.ArrowRaycast(prevPos, posDir, dir.magnitude);
		
		prevPos = rigidbody.position;
		
		bool challengeArrow = false;
		if(BowChallengesManager.Instance != null)
			challengeArrow = BowChallengesManager.Instance.IsInChallenge;
		
		for(int i = 0; i < hits.Length; ++i)
		{
			RaycastHit hit = hits[i];		
			ProtectiveArrowBubble protectiveBubble = hit.collider.gameObject.GetComponentInParent<ProtectiveArrowBubble>();
			
			// During a bow challenge, bubbles are ignored and the hit is handled like any other.
			if(challengeArrow)
				protectiveBubble = null;
			
			if(protectiveBubble != null)
			{
				// Static, so the dialog appears once for all arrows.
				if(!ProtectiveArrowBubbleAdviceShown)
				{
					WorldGame.Instance.BowHUD.gameObject.SetActive(false);
					
					DialogsManager.Instance.ShowDialog("ProtectiveBubbleDialog", gameObject);
					
					ProtectiveArrowBubbleAdviceShown = true;
				}

				GameUtils.Instantiate(this, EposEffects.Instance.ProtectiveBubbleFX, protectiveBubble.transform.position, protectiveBubble.transform.rotation, 1.0f);
				GameUtils.Instantiate(this, EposEffects.Instance.ProtectiveBubbleFXSmash, hit.point, Quaternion.identity, 0.3f);
			
				Destroy(gameObject);
				return;
			}
			
			// Only layer 11 counts as an impact, and the first such hit in the array wins.
			if(hit.collider.gameObject.layer == 11 || protectiveBubble != null)
			{
				WorldGame.Instance.AddDebugSphere(hit.point, 2.0f);
				
				OnImpact(hit.collider.gameObject);
				return;
			}
		}
	}
}
