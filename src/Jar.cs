/*
 * A breakable jar. When hit, it sometimes awards a gem and otherwise gives coins, then spawns a
 * broken jar. It then either respawns after 240 seconds by growing back from a tiny scale or stays
 * deactivated.
 */
using UnityEngine;
using System.Collections;

public class Jar : MonoBehaviour 
{
	public GameObject	DestroyedJarPrefab;
	public int			coinsPrize = 1;
	public bool			respawnable = true;
	
	private static readonly float	respawnTime = 240.0f;
	private bool					respawning;
	private CapsuleCollider			capsuleCollider;
	private Vector3					startScale;
	private GameObject				gfxMdl;
	private ArrowTarget				arrowTarget;
		
	void Awake()
	{
		gfxMdl = this.transform.FindChild("jar").gameObject;
		startScale = gfxMdl.transform.localScale;
		capsuleCollider = GetComponent<CapsuleCollider>();
		arrowTarget = GetComponent<ArrowTarget>();
		respawning = false;
	}

	void Update()
	{
		if(respawning)
		{
			// Unlike BarrelTarget, growth does not wait for the player to move away.
			gfxMdl.transform.localScale = Vector3.MoveTowards(gfxMdl.transform.localScale, startScale, 2.0f * Time.deltaTime); 
			if(gfxMdl.transform.localScale.x >= startScale.x)
			{
				respawning = false;
				gfxMdl.transform.localScale = startScale;
				capsuleCollider.enabled = true;
			}
		}		
	}

	void DestroyJar()
	{
		AchievementsManager.Instance.AddStep("DestroyWithBow");
		
		if(!arrowTarget.UsedInBowChallenge)
			QuestManager.Instance.Notify("GenericTaskDone", QuestStep.GenericTaskTypes.BrokeJar, false);
		
		if(coinsPrize > 0)
		{
			int probability = (int)BeastQuestDataLoader.Instance.GetConfigValue("Gem_Finding_Probability_Tapping");
			// A gem is awarded only when the roll is exactly 1 and GameData allows it; a config
			// value of 50 gives a 1 in 50 chance.
			int randProb = Random.Range(0, probability);
			bool awardGem = randProb == 1 && GameData.CheckCanWinBigMold();
			if(awardGem)
			{
				Vector3 gemOffset = new Vector3(0.0f, 0.32f, 0.0f);
				EffectsManager.Instance.AddGemCoin(gameObject.transform.position + gemOffset, 1, 0.5f);
				EffectsManager.Instance.ShakeEffect(CameraManager.ShakeTypes.MoreDown, 0.008f, 0.11f, 0.0f, 0.0f);
				GameAudioManager.Instance.PlaySound("Interface/get_diamond", 0.75f);
				AchievementsManager.Instance.AddStep("TapTapGem");
				GameData.AddGems(1);
			}
			else
			{
				EffectsManager.Instance.AddCoin(gameObject.transform.position, 1, 0.3f);
				// 1 or 2 coins, doubled to 2 or 4 on a 1 in 4 roll, before the multiplier; the
				// extra coin effect marks the doubled case.
				int giveCoins = Random.Range(1, 3);
				if(Random.Range(0, 4) == 0)
				{
					EffectsManager.Instance.AddCoin(gameObject.transform.position + new Vector3(0.0f, 0.25f, 0.0f), 1, 0.6f);
					giveCoins = giveCoins * 2;
				}
				giveCoins = GameData.ApplyCoinsMultiplier(giveCoins);
				GameData.AddGold(giveCoins, giveEurozionEffects:true, useBonusMultiplier:true);
			}
		}

		Instantiate(DestroyedJarPrefab, transform.position, Quaternion.identity);

		if(respawnable)
			WorldGame.Instance.StartCoroutine(ReactivateAfter(respawnTime));
		else
			gameObject.SetActive(false);
	}
	
	void OnHit()
	{
		DestroyJar();
	}
	
	IEnumerator ReactivateAfter(float fTime)
	{
		// While waiting, the collider is off and the model is hidden, so the jar can't be hit;
		// arrowTarget.Hit is cleared once it starts growing back.
		capsuleCollider.enabled = false;
		gfxMdl.SetActive(false);
		
		yield return new WaitForSeconds(fTime);
		respawning = true;
		gfxMdl.transform.localScale = Vector3.one * 0.001f;
		gfxMdl.SetActive(true);
		arrowTarget.Hit = false;
	}
}
