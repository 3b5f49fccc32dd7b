/*
 * Loads this field's far lightmap from Resources when the scene starts and makes it the scene's
 * only lightmap. It then loads a dark variant, which DarkMap can swap in later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameConfig;

public class BattleFieldLightmap : MonoBehaviour {
  public string lightmapName = string.Empty;

  Texture2D darkMap;

  IEnumerator Start() {
    var lightmaps = new LightmapData[1];
    var data = new LightmapData();
    var lightmapPath = string.Format("lightmaps/{0}/LightmapFar-0",lightmapName);
    var request = Resources.LoadAsync(lightmapPath);
    yield return request;
    data.lightmapFar = request.asset as Texture2D;
    lightmaps[0] = data;
    LightmapSettings.lightmaps = lightmaps;

    request = Resources.LoadAsync(string.Format("lightmaps/{0}/LightmapFarDark", lightmapName));
    yield return request;
    darkMap = request.asset as Texture2D;
  }

  /// <summary>
  /// Does nothing until Start has finished loading the dark texture, or if that load found no
  /// texture.
  /// </summary>
  public void DarkMap() {
    if (darkMap != null) {
      var lightmaps = new LightmapData[1];
      var data = new LightmapData();
      data.lightmapFar = darkMap;
      lightmaps[0] = data;
      LightmapSettings.lightmaps = lightmaps;
    }
  }
}
