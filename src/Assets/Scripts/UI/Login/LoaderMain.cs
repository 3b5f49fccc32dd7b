/*
 * Runs the login loading screen: it shows load progress, then a web notice, then either a platform
 * login or the saved-account label, and a tap on the screen starts the game login. needLogin
 * decides whether a tap logs in at once or first goes through the platform login, and Start, the
 * show/hide methods and the login results all change it. The screen's collider stays off until
 * loading ends and the notice callback runs, so earlier taps do nothing. Login results arrive
 * through LoginEvent and update the credentials saved in PlayerPrefs.
 */
using UnityEngine;

public class LoaderMain : MonoBehaviour {
    private UISlider sliderLoading;
	public AudioClip enterSound;
	private bool needLogin = true;

    /// <summary>
    /// OnDestroy removes this same handler, so a destroyed screen gets no more results.
    /// </summary>
    void Awake() {        
        Login.Instance.LoginEvent += OnLoginResult;

		this.collider2D.enabled = false;
		Transform logo = transform.Find("AnchorCenter/Logo");
		logo.GetComponent<Animation>().wrapMode = WrapMode.Loop;

        sliderLoading = transform.FindChild("AnchorBottom/Progress_Loading").GetComponent<UISlider>();
        transform.FindChild("AnchorBottom/ClickLogin").gameObject.SetActive(false);
		transform.FindChild("AnchorBottom/LoginAccount").gameObject.SetActive(false);

        transform.FindChild("AnchorBottom/Progress_Loading/Label").gameObject.SetActive(false);
        transform.FindChild("AnchorBottom/Progress_Loading/LabelUpdate").gameObject.SetActive(false);
        transform.FindChild("AnchorBottom/Progress_Loading/LabelCheck").gameObject.SetActive(false);
    }

    void OnDestroy() {
        Login.Instance.LoginEvent -= OnLoginResult;
    }

    void Start() {
		UILabel label = transform.FindChild("AnchorRightBottom/Version").GetComponent<UILabel>();
		label.text = string.Format("Ver:{0}", Updater.version.GetVersion());

		Platform platform = FindObjectOfType<Platform> ();
		// A fast-switched platform account is used once: its fields are copied into Login and the
		// reference is cleared. needLogin false lets the first tap log in without the platform
		// panel.
		if(platform != null && platform.fastSwitchedAccount != null) {
			needLogin = false;
				
			Platform.PlatformAccountInfo account = platform.fastSwitchedAccount;
			Login.Instance.account = account.LoginUin;
			Login.Instance.sessionId = account.SessionId;
			Login.Instance.nickname = account.NickName;
			Login.Instance.sdkVersion = account.SdkVersion;
			platform.fastSwitchedAccount = null;
		} else {	
			// Both branches leave needLogin true; a saved token only brings back the account and
			// nickname for display, and PlayerData.Token is cleared.
			string token = PlayerPrefs.GetString("Token", string.Empty);
			if(string.IsNullOrEmpty(token)) {
				needLogin = true;
			} else {
				Login.Instance.account = PlayerPrefs.GetString("Account");

				needLogin = true;
				PlayerData.Token = string.Empty;
				
				Login.Instance.nickname = PlayerPrefs.GetString("Nickname");
			}
		}
		NGUITools.PlaySound(enterSound);
    }
    
    /// <summary>
    /// When the server is not connected this only starts the connection behind a loading indicator;
    /// DoLogin is called directly only when already connected.
    /// </summary>
    void LoginGame(string account, string password) {
        Login.Instance.account = account;
        Login.Instance.password = password;

        if(false == Server.Connected) {
            Loading.Begin();
            Server.Connect();
        } else {
            Login.Instance.DoLogin();
        }
    }
    
    public void UpdateProgressLoad() {
        transform.FindChild("AnchorBottom/Progress_Loading/Label").gameObject.SetActive(true);
        transform.FindChild("AnchorBottom/Progress_Loading/LabelUpdate").gameObject.SetActive(false);
        transform.FindChild("AnchorBottom/Progress_Loading/LabelCheck").gameObject.SetActive(false);
        
        int total = GameConfig.Prop.JobCount;
        int finished = GameConfig.Prop.JobFinished;
        // For example, 3 of 4 jobs gives 0.75. If total is 0, the float division gives NaN, and
        // because 0 >= 0 the completion branch still runs.
        sliderLoading.value = ((float)finished) / total;
        // On completion the slider fades out through its TweenAlpha, and the notice callback picks
        // the panel from needLogin and turns the collider on.
        if(finished >= total) {
			TweenAlpha tween = sliderLoading.GetComponent<TweenAlpha>();
			tween.PlayForward();
			WebNotice.NoticeFunc func = delegate () {
				if(needLogin) {
					ShowLoginPanel();
				} else {
					ShowLoginAccount();
				}
				this.collider2D.enabled = true;
			};
			WebNotice.ShowNotice(func);

			UILabel label = transform.FindChild("AnchorRightBottom/Version").GetComponent<UILabel>();
			label.text = string.Format("Ver:{0}", Updater.version.GetVersion());
        }
    }

    /// <summary>
    /// This method and UpdateProgressCheck show the same Label used for load progress, while
    /// LabelUpdate and LabelCheck stay hidden.
    /// </summary>
    public void UpdateProgressUpdate(float value) {
		transform.FindChild("AnchorBottom/Progress_Loading/Label").gameObject.SetActive(true);
        transform.FindChild("AnchorBottom/Progress_Loading/LabelUpdate").gameObject.SetActive(false);
        transform.FindChild("AnchorBottom/Progress_Loading/LabelCheck").gameObject.SetActive(false);

        sliderLoading.value = value;
    }

    public void UpdateProgressCheck(float value) {
		transform.FindChild("AnchorBottom/Progress_Loading/Label").gameObject.SetActive(true);
        transform.FindChild("AnchorBottom/Progress_Loading/LabelUpdate").gameObject.SetActive(false);
        transform.FindChild("AnchorBottom/Progress_Loading/LabelCheck").gameObject.SetActive(false);

        sliderLoading.value = value;
    }

    /// <summary>
    /// NETFAIL and FAILED_UNKNOW only close the loading indicator; result values not listed do
    /// nothing.
    /// </summary>
    public void OnLoginResult(Login.Result result) {
        switch (result) {
            case Login.Result.SUCCESS:
                // Saving the token means the next Start finds it non-empty and brings back the
                // account and nickname.
                PlayerPrefs.SetString("Account", Login.Instance.account);
				PlayerPrefs.SetString("Token", PlayerData.Token);
				PlayerPrefs.SetString("Nickname", Login.Instance.nickname);
                PlayerPrefs.Save();
                break;
            case Login.Result.NETFAIL :
                Loading.End();
                break;
            case Login.Result.FAILED_CERT :
                Loading.End();
                HintContainer.Create(GameConfig.Prop.GetText(21003));
                break;
			// A rejected token is wiped from PlayerData and PlayerPrefs, the login widgets are
			// hidden and the platform is asked to switch account, which leaves needLogin true.
			case Login.Result.FAILED_TOKEN :
				Loading.End();
				HintContainer.Create(GameConfig.Prop.GetText(21008));
				transform.FindChild("AnchorBottom/ClickLogin").gameObject.SetActive(false);
				transform.FindChild("AnchorBottom/LoginAccount").gameObject.SetActive(false);
				needLogin = true;

				PlayerData.Token = string.Empty;
				PlayerPrefs.DeleteKey("Token");
				PlayerPrefs.Save();
				PlatformBinding.SwitchAccount();
				break;
			case Login.Result.FAILED_FREEZE:
				// Does the same reset as FAILED_TOKEN, plus a server disconnect, but only when the
				// notify box calls back.
				NotifyBox.NotifyBoxFunc func = delegate () {
					Server.Disconnect();
					transform.FindChild("AnchorBottom/ClickLogin").gameObject.SetActive(false);
					transform.FindChild("AnchorBottom/LoginAccount").gameObject.SetActive(false);
					needLogin = true;
					
					PlayerData.Token = string.Empty;
					PlayerPrefs.DeleteKey("Token");
					PlayerPrefs.Save();
					PlatformBinding.SwitchAccount();
				};
				Loading.End();
				NotifyBox.Create(GameConfig.Prop.GetText(21028), func);
				break;
			case Login.Result.FAILED_UNKNOW :       // fail due to unknown fault
                Loading.End();
                break;
        }       
    }

    public void OnRegisterResult(int code) {
        Server.Disconnect();
        Loading.End();

        Login.Instance.account = string.Empty;
        Login.Instance.password = string.Empty;

        // Codes 1 and -102 pick their own text entries and any other code uses the default text.
        // The connection is dropped and the credentials are cleared before the message in every
        // case.
        switch(code) {
            case 1 :
                HintContainer.Create(GameConfig.Prop.GetText(21017));
                break;
            case -102 :
                HintContainer.Create(GameConfig.Prop.GetText(21104));
                break;
            default :
                HintContainer.Create(GameConfig.Prop.GetText(21103));
                break;
        }        
    }

    /// <summary>
    /// NGUI calls this on the screen's collider, which is enabled only after loading.
    /// </summary>
    private void OnClick() {
		if(false == needLogin) {
			DoLogin();
		} else {
			ShowLoginPanel();
		}
    }

	void ShowLoginPanel() {
        // The ClickLogin prompt is shown either way; when the platform is not logged in yet, the
        // account label is not shown here.
        if(false == PlatformBinding.IsAlreadyLogin()) {
            PlatformBinding.DoLogin();
        } else {
            ShowLoginAccount();
        }
		transform.FindChild("AnchorBottom/ClickLogin").gameObject.SetActive(true);
	}

	public void ShowLoginAccount() {
		transform.FindChild("AnchorBottom/ClickLogin").gameObject.SetActive(true);
		GameObject labelAccount = transform.FindChild ("AnchorBottom/LoginAccount").gameObject;
		labelAccount.SetActive (true);

		// An empty nickname, or the literal strings (null) and null, blanks the label and hides
		// its sprite. Otherwise text entry 21006 is formatted with the nickname, and if that entry
		// is missing the label keeps its old text.
		if(string.IsNullOrEmpty(Login.Instance.nickname) || Login.Instance.nickname.Equals("(null)") || Login.Instance.nickname.Equals("null")) {
			labelAccount.GetComponent<UILabel>().text = string.Empty;
			labelAccount.transform.Find("Sprite").gameObject.SetActive(false);
		} else {
			GameConfig.TextData textData = GameConfig.Prop.propText.Get(21006);
			if(textData != null) {
				labelAccount.GetComponent<UILabel>().text = string.Format(textData.Msg, Login.Instance.nickname);
			}
			labelAccount.transform.Find("Sprite").gameObject.SetActive(true);
		}
        // From here a tap logs in directly through DoLogin.
        needLogin = false;
	}

	public void HideLoginAccount() {
		transform.FindChild("AnchorBottom/LoginAccount").gameObject.SetActive(false);
        transform.FindChild("AnchorBottom/ClickLogin").gameObject.SetActive(true);
        needLogin = true;
	}

	/// <summary>
	/// Works like HideLoginAccount, but also drops the token and asks the platform to switch
	/// account.
	/// </summary>
	public void ChangeLoginAccount() {
		transform.FindChild("AnchorBottom/LoginAccount").gameObject.SetActive(false);
		transform.FindChild("AnchorBottom/ClickLogin").gameObject.SetActive(true);
        needLogin = true;
        
        PlayerData.Token = string.Empty;
        PlayerPrefs.DeleteKey("Token");

		PlatformBinding.SwitchAccount();
	}

    public void DoLogin() {
        // Logs in with the stored account and an empty password.
        LoginGame(Login.Instance.account, string.Empty);
    }
}
