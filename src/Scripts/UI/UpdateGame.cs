/*
 * Drives an update dialog. Commit hides the prompt, shows a progress bar and message, and starts
 * Updater.UpdateGame, after which UpdateProgress takes a percent. DownloadFinish stores the APK
 * path and reveals the install button, which passes that path to Updater.InstallApk. Cancel sets a
 * flag that Update turns into a scale-down close with a sound, and it also quits the application.
 */
using UnityEngine;

public class UpdateGame : MonoBehaviour {

	UILabel updateMessage;
	string updateText;
	UISlider progress;
	
	public AudioClip openSound;
	public AudioClip closeSound;
	
	string apkPath;
	
	bool invalid = false;

	void Awake () {
		updateMessage = transform.FindChild("MainContainer/Message2").GetComponent<UILabel>();
		// The label's original text is kept as a format string whose {0} receives the percent.
		updateText = updateMessage.text;
		updateMessage.gameObject.SetActive(false);
		
		progress = transform.FindChild("MainContainer/Progress").GetComponent<UISlider>();
		progress.gameObject.SetActive(false);

		transform.FindChild("MainContainer/Message3").gameObject.SetActive(false);
		transform.FindChild("MainContainer/BtnInstall").gameObject.SetActive(false);

		transform.FindChild("MainContainer").GetComponent<UISprite>().alpha = 0f;
	}
	
	void Start() {
		
		NGUITools.PlaySound(openSound);
	}
	
	void Update() {
		if (invalid) {
			PopupScale.ScaleDownAndDestory(transform.FindChild("MainContainer").gameObject, gameObject);
			NGUITools.PlaySound(closeSound);
		}
	}
	
	public void BtnCommitClick() {
		transform.FindChild("MainContainer/Message").gameObject.SetActive(false);
		transform.FindChild("MainContainer/BtnCommit").gameObject.SetActive(false);
		transform.FindChild("MainContainer/BtnCancel").gameObject.SetActive(false);
			
		progress.gameObject.SetActive(true);
		progress.value = 0;

		updateMessage.gameObject.SetActive(true);
		updateMessage.text = string.Format(updateText, 0);
		Updater.UpdateGame();
	}
	
	public void BtnCancelClick() {
		invalid = true;
		Application.Quit();
	}
	
	public void BtnInstallClick() {
		Updater.InstallApk(apkPath);
	}
	
	public void UpdateProgress(int value) {
		updateMessage.text = string.Format(updateText, value);
		
		// value is treated as a percent, so 45 gives a slider value of 0.45.
		progress.value = ((float)value) / 100f;
	}
	
	//APK文件下载好后的回调
	public void DownloadFinish(string path) {
		apkPath = path;
		updateMessage.gameObject.SetActive(false);
		progress.gameObject.SetActive(false);
		transform.FindChild("MainContainer/Message3").gameObject.SetActive(true);
		transform.FindChild("MainContainer/BtnInstall").gameObject.SetActive(true);
	}
}
