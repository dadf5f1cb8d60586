/*
 * Runs a rating popup made of a background, a star dialog, an ask-to-vote dialog and a thanks
 * dialog, all shown and hidden by fades through the shared UIFader instance. A star rating is
 * saved to PlayerPrefs. Four or five stars lead to the ask-to-vote step, and lower ratings go
 * straight to thanks. The yes/no answer is saved under its own key, which PlayerHasVoted reads,
 * and a yes opens the store page.
 */
using UnityEngine;
using UnityEngine.UI;

public class VoteDialog : MonoBehaviour
{

	public GameObject background;
	public GameObject dialogGraphics;
	public GameObject thanksDialogGraphics;
	public GameObject askToVoteDialog;

	// Fading

	[Header("FadeSettings")]
	public CanvasRenderer[] fadeExceptions;

	/// <summary>
	/// Fading in runs alpha 0 to 1 over the fader's standard time and activates the root. Fading
	/// out runs 1 to 0 over 0.3 seconds. A null root means this object, and null exceptions mean
	/// fadeExceptions.
	/// </summary>
	public void FadeAlpha(bool inOrOut, GameObject targetRoot = null, CanvasRenderer[] exceptions = null)
	{
		var uiFader = SinglentonMonoBehaviour<UIFader>.instance;

		var fadeSettings = new FadeSettings();
		fadeSettings.fadeGroupRoot = targetRoot != null ? targetRoot : gameObject;
		fadeSettings.startAlpha = inOrOut ? 0 : 1;
		fadeSettings.endAlpha = inOrOut ? 1 : 0;
		fadeSettings.fadeTime = inOrOut ? UIFader.standartFadeInTime : 0.3f;
		fadeSettings.fadeExceptions = exceptions != null ? exceptions : fadeExceptions;
		fadeSettings.activateRoot = inOrOut;

		uiFader.Fade(fadeSettings);
	}

	public bool PlayerHasVoted()
	{
		// A yes stores 1 and a no stores -1, so only the default 0 means unanswered.
		return (PlayerPrefs.GetInt("player-gp-vote", 0) != 0);
	}

	public void VoteGPNo()
	{
		PlayerPrefs.SetInt("player-gp-vote", -1);
		PlayerPrefs.Save();
		FadeAlpha(false, askToVoteDialog);
		ShowThanksDialog();
	}

	public void VoteGPYes()
	{
		PlayerPrefs.SetInt("player-gp-vote", 1);
		PlayerPrefs.Save();
		OpenVotePage();
	}

	public void CloseAllDialogs()
	{
		if (thanksDialogGraphics.activeInHierarchy) FadeAlpha(false, thanksDialogGraphics);
		if (dialogGraphics.activeInHierarchy) FadeAlpha(false, dialogGraphics);
		if (askToVoteDialog.activeInHierarchy) FadeAlpha(false, askToVoteDialog);
		// The background fades out whichever dialogs were visible.
		FadeAlpha(false, background);
	}

	public void ShowThanksDialog()
	{
		FadeAlpha(true, thanksDialogGraphics);
	}

	public void ShowVoteDialog()
	{
		FadeAlpha(true, background);
		FadeAlpha(true, dialogGraphics);
	}

	public void ShowAskToVoteDialog()
	{
		FadeAlpha(false, dialogGraphics);
		FadeAlpha(true, askToVoteDialog);
	}

	public void HandleStarClick(int rating)
	{
		PlayerPrefs.SetInt("player-vote", rating);
		PlayerPrefs.Save();
		// For example, a rating of 4 or 5 asks for a vote, while 3 shows thanks at once.
		if (rating >= 4)
		{
			ShowAskToVoteDialog();
		} else {
			CloseVotePage();
		}
	}

	public void OpenVotePage()
	{
		if (dialogGraphics.activeInHierarchy) FadeAlpha(false, dialogGraphics);
		FadeAlpha(false, askToVoteDialog);
		FadeAlpha(true, thanksDialogGraphics);
		URIOpener.OpenURI("market://details?id=YOUR_APP_ID");
	}

	public void CloseVotePage()
	{
		FadeAlpha(false, dialogGraphics);
		FadeAlpha(true, thanksDialogGraphics);
	}

}
