using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds UI references only; text and button actions are filled in by callers.
/// </summary>
public class ShopItem : MonoBehaviour
{
	public Text textName;
	public Text textDetail;

	public Image image;

	public Button btnBuy;

	// Use this for initialization
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
	}
}
