/*
 * Rotates banner images on a UITexture and opens a screen when the banner is clicked. The banner
 * list and the index are static, so they are shared across instances and scene loads. Start may
 * refresh the list from the configured BannerUrl and then downloads every texture not yet cached.
 * Update advances to the next loaded banner after STAYSEC seconds of server time. OnClick acts on
 * the Opera value of the current index.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class NewsBanner : MonoBehaviour {
	class BannerItem{
		public Texture2D Tex2D;
		public string Tex{get;set;}//图片资源名
		public string Opera{get;set;}//打开类型
	}

	const int STAYSEC = 6;//banner停留时间
	static BannerItem[] items = null;//当前可用的banner列表
	
	UITexture newsBg;

	int lastChangeTexTm = 0;//上次换banner的时间
	static int lastUpdateTm = 0;//上次更新列表的时间
	static int lastIndex = 0;//上次banner的index
	
	IEnumerator Start () {
		newsBg = GetComponent<UITexture>();
		string configUrl = string.Empty;
		if(Updater.newVersion != null && !string.IsNullOrEmpty(Updater.newVersion.BannerUrl))
		{  
			configUrl = Updater.newVersion.BannerUrl;
		}
		if(!string.IsNullOrEmpty (configUrl)){
			// NoCacheUrl is applied so the request is not answered from a cache. Start waits for
			// the list before it looks for missing textures.
			yield return StartCoroutine(fetchBannerConfig(GApplication.NoCacheUrl(configUrl)));
		}
		//fetch image texture
		if(items != null){
			foreach(BannerItem item in items){
				if(item.Tex2D == null){
					StartCoroutine(fetchTexture(item));
				}
			}
		}
	}
	//加载可用的banner列表
	IEnumerator fetchBannerConfig(string url){
		// The list is refetched at most once every 600 seconds of server time. lastUpdateTm is set
		// after failures too, so a failed fetch is not retried until that interval has passed.
		if(GApplication.ServerTime - lastUpdateTm > 10 * 60/*10min*/){
			WWW www = new WWW(url);
			GLog.Log (string.Format ("fetchBannerConfig: {0}",url));
			yield return www;
			if(!www.isDone){
				yield return www;
			}
			if(string.IsNullOrEmpty(www.error)){
				GLog.Log (www.text);
				BannerItem[] newItems = JsonMapper.ToObject<BannerItem[]>(www.text);
				if(items != null){
					// When the count matches, entries are merged by position. An entry with the
					// same image name keeps its downloaded texture, and a changed name clears the
					// texture so Start downloads it again.
					if(items.Length != newItems.Length){
						items = newItems;
					}else{
						for(int i = 0; i < items.Length; i++){
							if(items[i].Tex != newItems[i].Tex){
								items[i].Tex2D = null;
								items[i].Tex = newItems[i].Tex;
							}
							items[i].Opera = newItems[i].Opera;
						}
					}
				}else{
					items = newItems;
				}
			}else{
				GLog.Error (string.Format ("fetchBannerConfig failed. {0}", www.error));
			}
			lastUpdateTm = GApplication.ServerTime;
		}
	}
	//加载banner图片资源
	IEnumerator fetchTexture(BannerItem item){
		string url = GApplication.NoCacheUrl( item.Tex);
		WWW www = new WWW(url);
		GLog.Log (string.Format ("fetchTexture: {0}",url));
		yield return www;
		if(!www.isDone){
			yield return www;
		}
		if(string.IsNullOrEmpty(www.error)){
			item.Tex2D = www.texture;
		}else{
			GLog.Error (string.Format ("fetchTexture {0} failed. {1}",item.Tex, www.error));
		}
	}
	//图片切换
	void Update () {
		// With 3 items and lastIndex 2 the index wraps to 0. If that texture is not loaded yet,
		// the timer is not reset, so the next frame tries the following index.
		if(items != null && items.Length > 0 && GApplication.ServerTime - lastChangeTexTm > STAYSEC){
			lastIndex ++;
			lastIndex %= items.Length;
			if(items[lastIndex].Tex2D != null){
				newsBg.mainTexture = items[lastIndex].Tex2D;
				lastChangeTexTm = GApplication.ServerTime;
			}
		}
	}
	
	void OnClick(){
		if(items == null || lastIndex >= items.Length){
			return;
		}
		BannerItem item = items[lastIndex];
		if(item == null){
			return;
		}
		if(string.IsNullOrEmpty(item.Opera)){
			return;
		}
		// Opera names the action; unknown values do nothing.
		switch(item.Opera){
			case "Recharge":
			UIWindowManager.LoadScene("Recharge", null);
			break;
			case "Recruit":
			RecruitMain recruit = RecruitMain.Instance;
			recruit.UpdateView();
			break;
			case "Activity":
			ActivityContainer activity = ActivityContainer.Instance;
			activity.UpdateView();
			break;
		}
	}
}
