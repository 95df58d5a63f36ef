/*
 * Alert panel offering a fairy bonus for watching a video or an interstitial. InitializePanel
 * keeps the bonus info and sets its icon, or closes at once if there is no info or it is not a
 * movie bonus. SetVideoWatched, called directly or by ForceRewardSoon after five seconds, turns
 * the yes button from watch into collect. HandleShowingInterstitial switches to the interstitial
 * wording, and CanCollectReward reports either state.
 */
using UnityEngine;
using System.Collections;

public class FairyVideoPanel : AlertPanelScript {
    public tk2dSprite fairyBonusIcon;

    FairyBonusInfo panelInfo;
    bool videoWatched = false;
    bool isInterstitial = false;

    public void InitializePanel(FairyBonusInfo panelInfo) {
        this.panelInfo = panelInfo;

        if (this.panelInfo != null && this.panelInfo.movie) {
            // The icon name joins the prefix with the bonus ID, so ID 2 gives "fairyVideoIcon2".
            fairyBonusIcon.SetSprite("fairyVideoIcon" + this.panelInfo.fairyBonusID);
        } else {
            // The close delegate still runs so that whoever set it is notified the panel is gone.
            HideAndDestroyPanel();
            if (closeButtonDelegate != null) {
                closeButtonDelegate(this);
            }
        }
    }

    protected override void UpdateLanguage(Language language) {
        base.UpdateLanguage(language);

        LocalizationModel localizationInstance = Singleton<LocalizationModel>.instance;
        localizationInstance.SetFont(title);
        localizationInstance.SetFont(description);
        localizationInstance.SetFont(yesButtonText);
        
        title.text = localizationInstance.GetLocalizedString("REWARD");

        // The interstitial wording wins and skips the watched check.
        if (isInterstitial) {
            yesButtonText.text = localizationInstance.GetLocalizedString("WATCH_INTERSTITIAL");
            string s = localizationInstance.GetLocalizedString("FAIRY_PANEL_INTERSTITIAL");
            s = GHTool.ReplaceStringInString(s, "[XXX]", Singleton<FairyController>.instance.GetFairyBonusString(panelInfo));
            description.text = s;
            return;
        }
        
        string localizedString = localizationInstance.GetLocalizedString("FAIRY_PANEL_DESCRIPTION");
        // "[XXX]" in the localized text is replaced with the bonus description from
        // FairyController.
        localizedString = GHTool.ReplaceStringInString(localizedString, "[XXX]", Singleton<FairyController>.instance.GetFairyBonusString(panelInfo));
        description.text = localizedString;
        
        if (videoWatched) {
            yesButtonText.text = localizationInstance.GetLocalizedString("COLLECT");
        } else {
            yesButtonText.text = localizationInstance.GetLocalizedString("WATCH");
        }
    }

    protected override void YesButtonHandler() {
        if (playClickSound) {
            AudioController.instance.PlaySound(SoundEnum.soundButtonClick);
        }
        // There is no default action, so without yesButtonDelegate a click only plays the sound.
        if (yesButtonDelegate != null) {
            yesButtonDelegate(this);
            return;
        }
    }

    public void SetVideoWatched() {
        // The texts are refreshed only on the first call. Later calls do nothing.
        if (!videoWatched) {
            videoWatched = true;
            UpdateLanguage(Singleton<LocalizationModel>.instance.currentLanguage);
        }
    }

    public void HandleShowingInterstitial() {
        // This only sets the flag. UpdateLanguage must run again to show the interstitial wording.
        isInterstitial = true;
    }

    public bool CanCollectReward() {
        bool retVal = false;

        if (videoWatched || isInterstitial) {
            retVal = true;
        }

        return retVal;
    }

    public void ForceRewardSoon() {
        StartCoroutine(ForceRewardSoonAction());
    }

    IEnumerator ForceRewardSoonAction() {
        yield return new WaitForSeconds(5.0f);
        // After 5 seconds the reward becomes collectable, whether or not a watch was reported.
        if (!videoWatched) {
            SetVideoWatched();
        }
    }
}
