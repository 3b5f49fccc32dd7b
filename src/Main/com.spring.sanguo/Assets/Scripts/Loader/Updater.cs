/*
 * Manages the game's version number and updates it from a server. FetchLocalVersion first
 * reconciles the built-in version with the code stored in PlayerPrefs. The CheckUpdate coroutine
 * then downloads the server's version JSON into newVersion and sets the static flag. Depending on
 * that flag, UpdateGame hands the APK URL to the Android activity, or UpdateResource downloads
 * numbered zip patches and extracts them into persistentDataPath through ApplyPatch. Progress goes
 * to the scene's LoaderMain, so one must exist while the coroutines run.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ICSharpCode.SharpZipLib.Zip;

public class Updater
{
	/// <summary>
	/// Version data, usable both as the local version and as the object mapped from the server's
	/// JSON.
	/// </summary>
	public class VersionInfo
	{
		public double MainVersion { get; set; }
		public int SubVersion { get; set; }
		public string ApkUrl { get; set; }
		public string IpaUrl { get; set; }
		public string PatchUrl { get; set; }
		public string NoticeUrl { get; set; }
		public string BannerUrl { get; set; }
		public string Host { get; set; }
		public int Port { get; set; }
		public int ServerIdx { get; set; }
		public string[] patchList;
		public int iAD { get; set; }
		public int Gift { get; set; }
		public int KTPlay { get; set; }
		public int Recruit { get; set; }
		
		/// <summary>
		/// The parameterless constructor runs Init, so values absent from the server JSON keep
		/// Init's defaults.
		/// </summary>
		public VersionInfo ()
		{
			Init ();
		}
	
		public VersionInfo (double main, int sub)
		{
			Init ();
			MainVersion = main;
			SubVersion = sub;
		}

		public VersionInfo(int code)
		{
			Init();
			SetVersionCode(code);
		}

		public string GetVersion()
		{
			return string.Format("{0:0.00}.{1}", MainVersion, SubVersion);
		}

		public int GetVersionCode()
		{
			// The encoding puts the main version in the units above 10000 and the sub version in
			// the low digits; GetVersion would show such a version as "1.02.3".
			return (int)(MainVersion * 10000) + SubVersion;
		}

		/// <summary>
		/// SubVersion takes only the last two digits, so it stays in 0..99. For example, code 10203
		/// gives SubVersion 3 and MainVersion (10203 - 3) / 10000.0 = 1.02.
		/// </summary>
		public void SetVersionCode(int code)
		{
			SubVersion = code % 100;
			MainVersion = (code - SubVersion) / 10000.0;
		}
		
		void Init ()
		{
			MainVersion = 0;
			SubVersion = 0;
			ApkUrl = string.Empty;
			IpaUrl = string.Empty;
			PatchUrl = string.Empty;
			NoticeUrl = string.Empty;
			BannerUrl = string.Empty;
			Host = string.Empty;
			Port = Server.port;
			ServerIdx = 2;
			iAD = 0;
			Gift = 1;
			KTPlay = 1;
			Recruit = 1;
		}
	}
	
	/// <summary>
	/// Starts from the built-in GameVersion.code; FetchLocalVersion and UpdateResource may later
	/// raise its SubVersion.
	/// </summary>
	public static VersionInfo version = new VersionInfo(GameVersion.code);
	/// <summary>
	/// Stays null until CheckUpdate(string) succeeds; UpdateResource and DownloadApk dereference
	/// it.
	/// </summary>
	public static VersionInfo newVersion = null;
		
	public enum UPDATEFLAG
	{
		NONE = 0,
		GAME = 1,			// 这种更新 需要重新进入游戏
		RESORUCE = 2,		// 这种更新 不需要重新进入游戏
	}
	
	public static UPDATEFLAG flag = UPDATEFLAG.NONE;
	
	public static void FetchLocalVersion()
	{
		int code = Updater.version.GetVersionCode();
		
		// A missing key gives 0, which decodes to main version 0 and so never matches the built-in
		// main version.
		int localVersion = PlayerPrefs.GetInt("Version", 0);
		VersionInfo localVer = new VersionInfo();
		localVer.SetVersionCode(localVersion);
		
        // The stored code is adopted only when it has the same main version and is not older, so
        // patches applied earlier keep counting. Otherwise the stored patches are deleted and the
        // built-in code is written back.
        if (localVer.MainVersion == Updater.version.MainVersion && localVersion >= code)
        {
            Updater.version.SetVersionCode(localVersion);
            // The early return skips rewriting PlayerPrefs, since the stored value is already the
            // one in use.
            return;
        }
        else
        {
            GameConfig.Prop.DeleteLocalPatch();
        }
        PlayerPrefs.SetInt("Version", code);
        PlayerPrefs.Save();
	}

    public static IEnumerator CheckUpdate(string url)
    {
        WWW www = new WWW(url);
        GLog.Log(string.Format("Updater.CheckUpdate: {0} current:{1}", url, version.GetVersion()));
        yield return www;

        UnityEngine.Object.FindObjectOfType<LoaderMain>().UpdateProgressCheck(0.3f);

        // Waits once more if the request is still running after the first yield.
        if (!www.isDone)
            yield return www;

        UnityEngine.Object.FindObjectOfType<LoaderMain>().UpdateProgressCheck(0.7f);

        // Reset before parsing, so a failed request or an older server version leaves NONE.
        flag = UPDATEFLAG.NONE;

        if (string.IsNullOrEmpty(www.error))
        {
            newVersion = LitJson.JsonMapper.ToObject<VersionInfo>(www.text);
            Debug.Log(string.Format("Updater get new version info: {0} Main({1}) Sub({2}) Host({3})", newVersion.GetVersion(), newVersion.MainVersion, newVersion.SubVersion, newVersion.Host));

            // Main versions are compared as truncated hundredths, e.g. 1.02 and 1.021 both become
            // 102, so digits past the second decimal are ignored.
            int newVer = (int)(newVersion.MainVersion * 100);
            int curVer = (int)(version.MainVersion * 100);
            Debug.Log(string.Format("VesrionCompare: cur({0}.{1}) new({2}.{3})", curVer, version.SubVersion, newVer, newVersion.SubVersion));
            if (newVer > curVer)
            {
                // 下载游戏
                if (!string.IsNullOrEmpty(newVersion.ApkUrl))
                    flag = UPDATEFLAG.GAME;
            }
            else if (newVer == curVer && newVersion.SubVersion > version.SubVersion)
            {
                flag = UPDATEFLAG.RESORUCE;
            }
			
			// A non-empty Host replaces the server endpoint for this run, port included.
			if (!string.IsNullOrEmpty(newVersion.Host))
			{
				Server.address = newVersion.Host;
				Server.port = newVersion.Port;
			}
        }
        else
        {
            GLog.Error(string.Format("Updater.CheckUpdate failed. {0}", www.error));
        }

        UnityEngine.Object.FindObjectOfType<LoaderMain>().UpdateProgressCheck(1);
    }

    /// <summary>
    /// Gives the same decision from a bare version code, but compares the MainVersion doubles
    /// directly instead of as hundredths, and without the ApkUrl check.
    /// </summary>
    public static UPDATEFLAG CheckUpdate(int versionCode)
    {
        Updater.VersionInfo serverVer = new Updater.VersionInfo(versionCode);
        if (serverVer.MainVersion > version.MainVersion)
        {
            return UPDATEFLAG.GAME;
        }
        else if (serverVer.MainVersion == version.MainVersion && serverVer.SubVersion > version.SubVersion)
        {
            return UPDATEFLAG.RESORUCE;
        }
        return UPDATEFLAG.NONE;
    }
    
    public static void UpdateGame()
    {
        GLog.Log("Updater.UpdateGame");
        DownloadApk();
    }

    public static IEnumerator UpdateResource()
    {
        GLog.Log("Updater.UpdateResource");
        UnityEngine.Object.FindObjectOfType<LoaderMain>().UpdateProgressUpdate(0);

        // PatchUrl must return a JSON string array; entry i is the patch that raises SubVersion to
        // i + 1.
        WWW www = new WWW(GApplication.NoCacheUrl(newVersion.PatchUrl));
        yield return www;

        if (!www.isDone)
            yield return www;

        UnityEngine.Object.FindObjectOfType<LoaderMain>().UpdateProgressUpdate(0.3f);

        if (string.IsNullOrEmpty(www.error))
        {
            newVersion.patchList = LitJson.JsonMapper.ToObject<string[]>(www.text);

            int len = newVersion.patchList.Length;
            if (len > 0)
            {
                // The last 0.7 of the bar is split evenly over the entries. With 4 entries, after
                // the second one the bar is at 0.3 + 0.175 * 2 = 0.65.
                float delta = 0.7f / len;
                for (int i = 0; i < len; ++i)
                {
                    int subVersion = i + 1;
                    // Entries at or below the current SubVersion are already applied and are
                    // skipped, though the progress bar still moves for them.
                    if (subVersion > version.SubVersion)
                    {
                        string url = newVersion.patchList[i];
                        www = new WWW(url);
                        yield return www;

                        if (!www.isDone)
                            yield return www;

                        if (string.IsNullOrEmpty(www.error))
                        {
                            GLog.Log(string.Format("Patch {0} downloaded.", url));
                            // Each patch reuses the same file name, so it is overwritten by the
                            // next download.
                            if (GameConfig.Prop.SaveDataToLocal("patch.sgp", www.bytes))
                            {
                                ApplyPatch("patch.sgp");

                                // SubVersion moves forward only when the save succeeded, so a
                                // failed save does not count as applied.
                                version.SubVersion = subVersion;
                            }
                        }
                        else
                        {
                            GLog.Error(string.Format("UpdaterResource getPatch failed. {0}", www.error));
                            UnityEngine.Object.FindObjectOfType<LoaderMain>().UpdateProgressCheck(1);
                            // Stops at the first failed download before PlayerPrefs is written.
                            // The stored code keeps its old value, while version in memory keeps
                            // any patches applied in this run.
                            yield break;
                        }
                    }

                    UnityEngine.Object.FindObjectOfType<LoaderMain>().UpdateProgressUpdate(0.3f + delta * subVersion);
                }

                // Saved once, after the loop, so a later start of FetchLocalVersion picks up the
                // new sub version. An empty list saves nothing.
                PlayerPrefs.SetInt("Version", version.GetVersionCode());
                PlayerPrefs.Save();
            }
        }
        else
        {
            GLog.Error(string.Format("UpdaterResource failed. {0}", www.error));
        }

        UnityEngine.Object.FindObjectOfType<LoaderMain>().UpdateProgressCheck(1);

        yield return null;
    }

    static void DownloadApk()
    {
		GLog.Log("Updater.DownloadApk from " + newVersion.ApkUrl);
		
        try
        {
            // Calls a method named UpdateGame on the current Unity activity, passing the APK URL.
            // Any exception from the Java bridge is only logged.
            AndroidJavaClass cls = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject obj = cls.GetStatic<AndroidJavaObject>("currentActivity");
            obj.Call("UpdateGame", newVersion.ApkUrl);
        }
        catch (Exception ex)
        {
            GLog.Exception(ex);
        }
    }
    
    public static void InstallApk(string path)
    {
		GLog.Log("Updater.InstallApk " + path);
        try
        {
            AndroidJavaClass cls = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject obj = cls.GetStatic<AndroidJavaObject>("currentActivity");
            obj.Call("InstallGame", path);
        }
        catch (Exception ex)
        {
            GLog.Exception(ex);
        }
    }

    public static void ApplyPatch(string patchFile)
    {
        string fullPath = Path.Combine(Application.persistentDataPath, patchFile);
        if (!File.Exists(fullPath))
            return;

        Debug.Log(string.Format("ApplyPatch: {0}", patchFile));

        ZipInputStream s = new ZipInputStream(File.OpenRead(fullPath));

        ZipEntry theEntry;
        while ((theEntry = s.GetNextEntry()) != null)
        {
            // The root ends with a separator, so a sibling folder that merely starts with the same
            // name fails the prefix test.
            string rootPath = Path.GetFullPath(Application.persistentDataPath).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string entryPath = Path.GetFullPath(Path.Combine(Application.persistentDataPath, theEntry.Name));
            // Entries whose resolved path, e.g. through "..", falls outside persistentDataPath are
            // skipped.
            if (!entryPath.StartsWith(rootPath, StringComparison.Ordinal))
                continue;

            string directoryName = Path.GetDirectoryName(theEntry.Name);
            string fileName = Path.GetFileName(theEntry.Name);

            // create directory
            if (directoryName.Length > 0)
            {
                Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, directoryName));
            }

            // Entries whose names end in a separator have an empty file name; they only create
            // their directory.
            if (fileName != String.Empty)
            {
                FileStream streamWriter = File.Create(Path.Combine(Application.persistentDataPath, theEntry.Name));

                int size = 2048;
                byte[] data = new byte[2048];
                while (true)
                {
                    // Copies the current entry in 2048-byte chunks until Read returns 0 at the end
                    // of that entry.
                    size = s.Read(data, 0, data.Length);
                    if (size > 0)
                    {
                        streamWriter.Write(data, 0, size);
                    }
                    else
                    {
                        streamWriter.Close();
                        break;
                    }
                }
            }
        }
        s.Close();
    }
    
}
