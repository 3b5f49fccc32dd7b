/*
 * Runs debug commands by name. The constructor caches the public methods of GmCmd through
 * reflection. ComtainCmd checks a name against that cache, and Execute invokes each match on the
 * shared instance with the given arguments. GetMethods with no flags also returns inherited and
 * static public methods such as ToString, so those names match too.
 */
using System;
using System.Reflection;
using UnityEngine;

public class GmCmd {

    private static GmCmd instance;

    private MethodInfo[] methodInfoList;

    private GmCmd() {
        Type type = typeof(GmCmd);
        methodInfoList = type.GetMethods();
    }

    public static GmCmd Instance {
        get {
            if (instance == null) {
                instance = new GmCmd();
            }
            return instance;
        }
    }

    public bool ComtainCmd(string cmd) {
        foreach (MethodInfo mi in methodInfoList) {
            if (mi.Name.Equals(cmd)) {
                return true;
            }
        }
        return false;
    }

    public void Execute(string cmd, params object[] args) {
        foreach (MethodInfo mi in methodInfoList) {
            if (mi.Name.Equals(cmd)) {
                // There is no break, so every overload with this name is invoked. The args must
                // fit each overload's parameters, or Invoke throws.
                mi.Invoke(this, args);
            }
        }
    }
	
	
    /****************************************************/
    /***********     define cmd functions    *************/
    /****************************************************/
	//退出登录
    public void LogOut() {
		// Disconnects first, then destroys the objects kept across scenes, then loads the Loader
		// scene.
		Server.Disconnect();
		//清除所有跨场景存留的对象	
		Initializer.DestroyIntializedGameObject();
		
		Application.LoadLevel("Loader");
    }

	//切换场景
    public void LoadScene(string name) {
		Application.LoadLevel(name);
    }
	
	//卡片一键操作
	public void CardOneClick() {
		// Works only in the Bag scene. If the opened cards are not loaded yet, it requests them
		// from the server instead of opening the selector.
		if (!Application.loadedLevelName.Equals("Bag")) {
			HintContainer.Create ("scene must be bag!");
			return;
		}
		if (OpenedCardMgr.Instance.IsLoaded) {
			CardOneClickSelectContainer.Open();
		} else {
			Server.Send(NetProtocol.Server.getAllOpenedCards());
		}
	}
}
