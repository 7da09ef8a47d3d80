/*
 * Drives a clickable treasure chest. It culls its own model and aura by distance, and a click
 * fades into a view with the chest's own camera and HUD page. Open plays the opening sequence with
 * its reward, and DisableMagicChest fades back to the world HUD. Each sequence runs as a coroutine
 * on WorldGame.Instance, so its lifetime follows that object. The static Opening and
 * DontMovePlayer flags are shared by every chest.
 */
using UnityEngine;
using System.Collections;

public class AduroMagicChest : MonoBehaviour 
{
	public LayerMask Mask;
	public bool MagicChestEnabled;
	public static bool Opening;
	public Transform PlayerExitPos;
	
	/// <summary>
	/// Compared with a squared distance, so the model shows within about 70.7 units (the square
	/// root of 5000) and the aura within 30.
	/// </summary>
	public static float ACTIVATE_DISTANCE = 5000.0f;
	public static float PARTICLES_DISTANCE = 30.0f * 30.0f;
	public static float FADE_SPEED = 0.8f;
	
	private GameObject m_pAura;
	private GameObject m_pInnerAura;
	private GameObject m_pGfxModel;
	private Animation m_pAnim;
	private float m_fUpdateTimer;
	private GameObject m_pCamera;
	private string m_strLastPage;
	public static bool DontMovePlayer;
	[HideInInspector]
	public bool DontCull;
	
	private void Awake()
	{
		m_pAura = transform.FindChild("aura").gameObject;
		m_pInnerAura = transform.FindChild("treasure_chest_model/inner_aura").gameObject; 
		m_pGfxModel = transform.FindChild("treasure_chest_model").gameObject;
		m_pAnim = m_pGfxModel.GetComponent<Animation>();
		// Adds 0 to 0.4 seconds (integer Random.Range excludes 5), so chests run their distance
		// checks in different frames.
		m_fUpdateTimer = TimeManager.Instance.MasterSource.TotalTime + Random.Range(0, 5) * 0.1f;
		m_pCamera = transform.FindChild("camera").gameObject;
		m_pCamera.SetActive(false);
		m_pInnerAura.SetActive(false);
	}
	
	public void Open()
	{
		AchievementsManager.Instance.AddStep("AduroChest");
		QuestManager.Instance.Notify("GenericTaskDone", QuestStep.GenericTaskTypes.AduroChest, false);
		WorldGame.Instance.StartCoroutine(OpenTask());
	}
	
	public void Close()
	{
		m_pAnim.clip = m_pAnim["ChestClose@"].clip;
		// Rewind before Play restarts the clip from its first frame even if it played before.
		m_pAnim.Rewind();
		m_pAnim.Play();
	}
	
	private IEnumerator OpenTask()
	{
		Opening = true;
		// Deactivating and then reactivating makes the inner aura go through OnEnable again, even
		// when it was already active.
		m_pInnerAura.SetActive(false);
		m_pInnerAura.SetActive(true);

		GameAudioManager.Instance.PlaySound("World/open_chest");
		GameAudioManager.Instance.PlaySound("World/treasure_big");

		m_pAnim.clip = m_pAnim["ChestOpen@"].clip;
		m_pAnim.Rewind();
		m_pAnim.Play();

		// The reward appears 0.75 seconds into the open animation, and the lid closes 0.55 seconds
		// later; Opening stays true through both waits.
		yield return new WaitForSeconds(0.75f);

		WorldGame.Instance.MagicChestHUD.StartCoroutine(WorldGame.Instance.MagicChestHUD.ChestReward(transform.position));

		yield return new WaitForSeconds(0.55f);
		
		Close();
		Opening = false;
	}
	
	public void EnableGFX()
	{
		m_pGfxModel.SetActive(true);
		m_pAura.SetActive(true);
	}
		
	private void Update()
	{
		if(!WorldGame.CanInteractWithChest())
			return;
		
		//No cull for simultaneus shader
		if(!DontCull)
		{
			float fTime = TimeManager.Instance.MasterSource.TotalTime;
			// The check runs at most every 0.5 seconds; when the model is culled, the early return
			// also skips click handling for that frame.
			if(fTime - m_fUpdateTimer > 0.5f)
			{
				m_fUpdateTimer = fTime;

				float fDistSq = Vector3.SqrMagnitude(WorldGame.Instance.PlayerTransform.position - transform.position);
				if(fDistSq > ACTIVATE_DISTANCE)
				{
					m_pGfxModel.SetActive(false);
					return;
				}
				else
				{
					m_pGfxModel.SetActive(true);
					
					if(fDistSq > PARTICLES_DISTANCE)
						m_pAura.SetActive(false);
					else
						m_pAura.SetActive(true);
				}
			}
		}
		
		if(Input.GetMouseButtonDown(0) && !TimeManager.Instance.MasterSource.IsPaused)
		{
			if(!WorldGame.IsValidInput())
			{
				return;
			}

			Ray inputRay = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			// Clicks only count within 8.5 units and on layers in Mask; every chest runs this
			// test, so only the chest that was hit reacts.
			if(Physics.Raycast(inputRay, out hit, 8.5f, Mask))
			{	
				AduroMagicChest chest = hit.collider.gameObject.GetComponent<AduroMagicChest>();
				if(chest != null)
				{
					if(chest == this)
					{
						EnableMagicChest();
					}				
				}
			}
		}
	}
	
	public void EnableMagicChest()
	{
		WorldGame.Instance.StartCoroutine(EnableChest());
	}
	
	private IEnumerator EnableChest()
	{	
		WorldGame.Instance.CurrentMagicChest = this;
		
		GameAudioManager.Instance.PlayTemporaryMusic("Musics/music_magic_chest");
		WorldGame.Instance.Cam.InputEnabled = false;
		WorldGame.Instance.HUD.gameObject.SetActive(false);
		
		UIRoot.Instance.FadeToBlack(FADE_SPEED);
		yield return new WaitForSeconds(FADE_SPEED);
		
		// DontMovePlayer is cleared right after this check, so setting it skips the teleport for
		// one activation only.
		if(!DontMovePlayer)
		{
			WorldGame.Instance.PlayerTransform.position = PlayerExitPos.position;
			WorldGame.Instance.PlayerTransform.rotation = PlayerExitPos.rotation;
			WorldGame.Instance.Cam.Restore(0.0f, true);
		}
		
		DontMovePlayer = false;
		
		yield return new WaitForEndOfFrame();
		
		m_pCamera.SetActive(true);
		MagicChestEnabled = true;
		m_strLastPage = UIManager.Instance.ActivePageName;
		UIRoot.Instance.OpenPage("MagicChestHUD");
		
		UIRoot.Instance.FadeToTransparent(FADE_SPEED);
		yield return new WaitForSeconds(FADE_SPEED);
	}
	
	public void DisableMagicChest()
	{
		WorldGame.Instance.StartCoroutine(DisableChest());	
	}
	
	private IEnumerator DisableChest()
	{
		GameAudioManager.Instance.StopTemporaryMusic();

		UIRoot.Instance.FadeToBlack(FADE_SPEED);
		yield return new WaitForSeconds(FADE_SPEED);
		
		WorldGame.Instance.HUD.gameObject.SetActive(true);
		UIManager.Instance.GoToPage("WorldHUD");
		m_pCamera.SetActive(false);
		WorldGame.Instance.Cam.InputEnabled = true;
		MagicChestEnabled = false;
		
		UIRoot.Instance.FadeToTransparent(FADE_SPEED);
		yield return new WaitForSeconds(FADE_SPEED);

		// Culling resumes only after the fade back in has finished.
		DontCull = false;
	}
}
