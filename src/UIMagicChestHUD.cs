using System.Collections;
using UnityEngine;

/// <summary>
/// The magic chest's page: its open and close buttons and the reward screen shown as the chest opens.
/// </summary>
public class UIMagicChestHUD : MonoBehaviour
{
	public UITextField GoldText;
	public UITextField GemsText;

	/// <summary>
	/// Gives the chest's reward from the config, coins first and gems a moment later, with their
	/// effects at the chest and their amounts on the page.
	/// </summary>
	public IEnumerator ChestReward(Vector3 kPosition)
	{
		int iGold = (int)BeastQuestDataLoader.Instance.GetConfigValue("Magic_Chest_Gold");
		int iGems = (int)BeastQuestDataLoader.Instance.GetConfigValue("Magic_Chest_Gems");

		GameData.AddGold(iGold);
		EffectsManager.Instance.AddCoin(kPosition, iGold, 0.0f);
		GoldText.text = iGold.ToString();

		yield return new WaitForSeconds(0.3f);

		GameData.AddGems(iGems);
		EffectsManager.Instance.AddGemCoin(kPosition, iGems, 0.0f);
		GemsText.text = iGems.ToString();
	}

	void Signal_OnBtOpenRelease(UIButton pButton)
	{
		if (!AduroMagicChest.Opening)
			WorldGame.Instance.CurrentMagicChest.Open();
	}

	void Signal_OnBtCloseRelease(UIButton pButton)
	{
		WorldGame.Instance.CurrentMagicChest.DisableMagicChest();
	}
}
