using UnityEngine;

/// <summary>
/// One offer of a store section: its texts, its buy button, the best-value badge and the check mark
/// of an owned helper. The buy button is a child of the offer.
/// </summary>
public class UIStoreButton : MonoBehaviour
{
	public UITextField tfPrice;
	public UITextField tfQuantity;
	public UITextField tfTitle;
	public UITextField tfDescription;
	public UITextField tfIconText;
	public UIButton btBuy;
	public GameObject bestValueBadge;
	public GameObject activeCheck;
}
