/*
 * Panel that uploads the local save to the server or starts recovering one from an account. An
 * upload first checks a cooldown kept in a static timestamp shared by all instances. It then saves
 * straight away if an account exists, or asks for confirmation and opens account creation.
 * SaveToCloud writes the save, sends its encoded string with the boss trophy count, and blocks the
 * screen until the reply; a 401 opens a relogin panel that retries. A download only confirms and
 * opens the recovery login, whose callbacks report the result.
 */
using UnityEngine;

public class FileTransferPanelScript : AlertPanelScript
{
	private const float UPLOAD_COOLDOWN = 600.0f; // 10 minutes

	public tk2dUIItem uploadButton;
	public tk2dUIItem downloadButton;
	public tk2dTextMesh uploadDescription;
	public tk2dTextMesh downloadDescription;
	public tk2dTextMesh warning;

	/// <summary>
	/// Being static, this outlives any one panel. The check ignores 0, so no cooldown applies
	/// before the first successful upload.
	/// </summary>
	private static float lastUploadTime = 0.0f;

	protected override void Start()
	{
		base.Start();
		uploadButton.OnClick += UploadButtonHandler;
		downloadButton.OnClick += DownloadButtonHandler;
	}

	protected override void UpdateLanguage(Language language)
	{
		base.UpdateLanguage(language);
		LocalizationModel localizationInstance = Singleton<LocalizationModel>.instance;

		localizationInstance.SetFont(title);
		title.text = localizationInstance.GetLocalizedString("FILE_TRANSFER");

		localizationInstance.SetFont(description);
		description.text = localizationInstance.GetLocalizedString("FILE_TRANSFER_DESC");

		localizationInstance.SetFont(uploadDescription);
		uploadDescription.text = localizationInstance.GetLocalizedString("UPLOAD_BUTTON_DESC");

		localizationInstance.SetFont(downloadDescription);
		downloadDescription.text = localizationInstance.GetLocalizedString("DOWNLOAD_BUTTON_DESC");

		localizationInstance.SetFont(warning);
		warning.text = localizationInstance.GetLocalizedString("FILE_TRANSFER_WARNING");
	}

	protected void UploadButtonHandler()
	{
		AudioController.instance.PlayUISound(SoundEnum.soundButtonClick);

		// For example, an upload at 100 s blocks further uploads until Time.time passes 700 s.
		if (lastUploadTime > 0.0f && Time.time - lastUploadTime < UPLOAD_COOLDOWN)
		{
			UploadFailHandler();
			return;
		}

		if (AccountModel.AccountExists())
		{
			SaveToCloud();
		}
		else
		{
			// After confirmation, account creation opens, and its success and failure go to the
			// same upload handlers.
			Singleton<PanelModel>.instance.CreateConfirmationPanel(
				(PanelScript panelScript) =>
				{
					Singleton<PanelModel>.instance.CreateLoginPanel(
						LoginPanelMode.CreateAccount, null, null,
						UploadSuccessHandler, UploadFailHandler);
				},
				null, null, "CREATE_ACCOUNT_FIRST");
		}
	}

	protected void SaveToCloud()
	{
		// The save is written before it is read back as the string to upload.
		Singleton<SaveModel>.instance.Save(true);
		string base64EncodedGzippedSave = Singleton<SaveModel>.instance.GetEncryptedStringFromSaveFile();
		int challengeScore = (int)Singleton<PlayerModel>.instance.bossTrophies;

		// The blocker ID is kept so that the reply removes exactly this blocker, whatever the
		// outcome.
		int blockerID = Singleton<HUD>.instance.AddScreenBlocker();
		ServerAPI.Save(base64EncodedGzippedSave, challengeScore, (ServerResponse response) =>
           {
			Singleton<HUD>.instance.RemoveScreenBlocker(blockerID);
			if (response.IsSuccess)
			{
				UploadSuccessHandler();
			}
			else
			{
				// On a 401, relogin retries SaveToCloud and the failure alert is skipped.
				if (response.ErrorCode == "401")
				{
					Singleton<PanelModel>.instance.CreateReloginPanel(SaveToCloud);
					return;
				}

				UploadFailHandler();
			}
		});
	}

	protected void DownloadButtonHandler()
	{
		AudioController.instance.PlayUISound(SoundEnum.soundButtonClick);
		Singleton<PanelModel>.instance.CreateConfirmationPanel((PanelScript panelScript) =>
		{
			Singleton<PanelModel>.instance.CreateLoginPanel(
				LoginPanelMode.AccountRecovery, null, null,
				DownloadSuccessHandler, DownloadFailHandler);
		}, null, null, "DOWNLOAD_WARNING");
	}

	protected void UploadSuccessHandler()
	{
		// Only success starts the cooldown, so a failed upload can be retried at once.
		lastUploadTime = Time.time;
		Singleton<NotificationModel>.instance.CreateNotification("UPLOAD_SUCCESS");
		Destroy();
	}

	protected void UploadFailHandler()
	{
		Singleton<PanelModel>.instance.CreateAlertPanel("UPLOAD_FAILED", AlertPanelSize.Normal);
	}

	protected void DownloadSuccessHandler()
	{
		Singleton<PanelModel>.instance.CreateAlertPanel("SAVE_DOWNLOAD_SUCCESS", AlertPanelSize.Normal);
		Destroy();
	}

	protected void DownloadFailHandler()
	{
		Singleton<PanelModel>.instance.CreateAlertPanel("SAVE_DOWNLOAD_FAIL", AlertPanelSize.Normal);
    }
}
