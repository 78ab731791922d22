using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>
	/// The continue prompt after a game over past a save point: the count, yes and no.
	/// </summary>
	static void buildContinue()
	{
		ContinueController c = controller<ContinueController>("ContinueController");
		wire(c.btnYes, c.goContinue);
		wire(c.btnNo, c.goBack);
	}

	/// <summary>
	/// The game-over screen: the reward panel (its message and the ad button) and back.
	/// </summary>
	static void buildGameover()
	{
		GameoverController c = controller<GameoverController>("GameoverController");
		c.textRewardMsg.transform.SetParent(c.goReward.transform);
		button("showReward", c.goReward, c.showReward);
		button("back", c.gameObject, c.back);
	}

	/// <summary>
	/// The bonus screen: the offer (message, OK, cancel), the cover panel over it, the status panel
	/// and the item sound on the controller.
	/// </summary>
	static void buildBonas()
	{
		BonasController c = controller<BonasController>("BonasController");
		c.panelOver.AddComponent<Image>();
		c.gameObject.AddComponent<AudioSource>().clip = new AudioClip { name = "seItem" };
		c.statusPanel = fill(add<StatusPanel>("statusPanel", c.transform.parent.gameObject));
		wire(c.btnOk, c.showReward);
		wire(c.btnCancel, c.goChapter);
	}

	/// <summary>
	/// The review prompt: review and back.
	/// </summary>
	static void buildReview()
	{
		ReviewController c = controller<ReviewController>("ReviewController");
		wire(c.btnReview, c.goReview);
		button("goChapter", c.gameObject, c.goChapter);
	}
}
