/*
 * A breakable barrel target. A hit pays out gold with coin effects and leaves debris for 5
 * seconds. The barrel then comes back after 180 seconds, is deactivated for bow challenge use, or
 * is destroyed. To respawn, the model grows back from a tiny scale and both colliders are
 * re-enabled at full size.
 */
using UnityEngine;
using System.Collections;

public class BarrelTarget : MonoBehaviour
{
	public GameObject		DestroyedPrefab;
	public int				coinsPrize = 1;
	public bool				respawnable = true;

	private static readonly float	respawnTime = 180.0f;
	private bool					hit;
	private bool					respawning;
	private CapsuleCollider			capsuleCollider;
	private SphereCollider			sphereCollider;
	private Vector3					startScale;
	private GameObject				gfxMdl;
	private ArrowTarget				arrowTarget;
	
	void Awake()
	{
		gfxMdl = this.transform.FindChild("battlefield_barrel").gameObject;
		startScale = gfxMdl.transform.localScale;
		capsuleCollider = GetComponent<CapsuleCollider>();
		sphereCollider = GetComponent<SphereCollider>();
		arrowTarget = GetComponent<ArrowTarget>();
		respawning = false;
		// DestroyOnHit is set only for barrels that neither respawn nor belong to a bow challenge.
		arrowTarget.DestroyOnHit = !respawnable && !arrowTarget.UsedInBowChallenge;
	}

	void Update()
	{
		if(respawning)
		{
			float fDistance = Vector3.SqrMagnitude(WorldGame.Instance.PlayerTransform.position - transform.position);
			// Growth pauses while the player is within 50 units (2500 squared).
			if(fDistance < (50.0f * 50.0f))
				return;

			// Scale moves 2 units per second toward startScale; hit and colliders are restored
			// once x reaches it.
			gfxMdl.transform.localScale = Vector3.MoveTowards(gfxMdl.transform.localScale, startScale, 2.0f * Time.deltaTime); 
			if(gfxMdl.transform.localScale.x >= startScale.x)
			{
				hit = false;
				respawning = false;
				gfxMdl.transform.localScale = startScale;
				capsuleCollider.enabled = true;
				sphereCollider.enabled = true;
			}
		}
	}

	IEnumerator ReactivateAfter(float fTime)
	{
		capsuleCollider.enabled = false;
		sphereCollider.enabled = false;
		gfxMdl.SetActive(false);
		
		yield return new WaitForSeconds(fTime);
		respawning = true;
		gfxMdl.transform.localScale = Vector3.one * 0.001f;
		gfxMdl.SetActive(true);
		arrowTarget.Hit = false;
	}
	
	void OnEnable()
	{
		hit = false;
	}

	void DestroyBarrel()
	{
		// Further hits are ignored until the barrel has fully respawned.
		if(hit)
			return;

		hit = true;

		AchievementsManager.Instance.AddStep("DestroyWithBow");
		if(!GetComponent<ArrowTarget>().UsedInBowChallenge)
			QuestManager.Instance.Notify("GenericTaskDone", QuestStep.GenericTaskTypes.BrokeBarrel, false);

		if(coinsPrize > 0)
		{
			// Random.Range(4, 6) gives 4 or 5, and GiveCoins shows one coin effect fewer: 3 or 4.
			GameManager.Instance.StartCoroutine(GiveCoins(UnityEngine.Random.Range(4, 6), gameObject.transform.position));

			// Gold is 10 to 15 before the coin multiplier.
			coinsPrize = UnityEngine.Random.Range(10, 16);
			int coins_reward = GameData.ApplyCoinsMultiplier(coinsPrize);
			GameData.AddGold(coins_reward, giveEurozionEffects:true, useBonusMultiplier:true);
		}

		var debris = Instantiate(DestroyedPrefab, transform.position, Quaternion.identity) as GameObject;
		Destroy(debris, 5.0f);

		if(!arrowTarget.UsedInBowChallenge && respawnable)
			WorldGame.Instance.StartCoroutine(ReactivateAfter(respawnTime));
		else if(arrowTarget.UsedInBowChallenge)
			gameObject.SetActive(false);
		else
			Destroy(gameObject);
	}

	private IEnumerator GiveCoins(int iToGive, Vector3 kPos)
	{
		int iGiven = iToGive;
		// Pre-decrement: an iToGive of 4 runs the body with 3, 2 and 1, so three times.
		while (--iGiven > 0)
		{
			GameAudioManager.Instance.PlaySound("money_rocks");
			EffectsManager.Instance.AddCoin(kPos, coinsPrize, UnityEngine.Random.Range(0.3f, 0.5f));
			yield return new WaitForSeconds(0.05f);
		}
	}
	
	void OnHit()
	{
		DestroyBarrel();
	}
}
