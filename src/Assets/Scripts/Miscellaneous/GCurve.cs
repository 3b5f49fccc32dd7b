using UnityEngine;
using System.Collections.Generic;

// The game's named animation curves. Every effect asks for its curve here by type or by name,
// so all panels pop up, fade and fly with the same feel.
public class GCurve {
    public enum CurveType {
        BREATH,
        CONSTANT_ONE,
        DEFAULT_LINEAR,
        FLYING_COIN,
        FLYING_COIN_2,
        POPUP_PANEL,
        SCALE_DOWN_ALPHA,
        SCALE_DOWN_PANEL,
        SCREENSHAKE,
        SPEED_DOWN,
        SPEED_DOWN_FALL,
        SPEED_UP
    }

    // Key points (time, value) of each curve, time running 0..1.
    // Scale curves give a factor between ScaleAnim.minScale (0) and ScaleAnim.maxScale (1).
    private static readonly Dictionary<string, float[]> sCurveKeys = new Dictionary<string, float[]> {
        { "BREATH",           new float[] { 0f, 0f,   0.5f, 1f,   1f, 0f } },
        { "CONSTANT_ONE",     new float[] { 0f, 1f,   1f, 1f } },
        { "DEFAULT_LINEAR",   new float[] { 0f, 0f,   1f, 1f } },
        { "FLYING_COIN",      new float[] { 0f, 0f,   0.5f, 0.8f,   1f, 1f } },
        { "FLYING_COIN_2",    new float[] { 0f, 0f,   0.4f, 0.3f,   1f, 1f } },
        { "POPUP_PANEL",      new float[] { 0f, 0f,   0.7f, 1f,   1f, 0.91f } },
        { "SCALE_DOWN_ALPHA", new float[] { 0f, 1f,   0.3f, 1f,   1f, 0f } },
        { "SCALE_DOWN_PANEL", new float[] { 0f, 0.91f,   0.3f, 1f,   1f, 0f } },
        { "SCREENSHAKE",      new float[] { 0f, 1f,   0.5f, 0.3f,   1f, 0f } },
        { "SPEED_DOWN",       new float[] { 0f, 0f,   0.25f, 0.44f,   0.5f, 0.75f,   0.75f, 0.94f,   1f, 1f } },
        { "SPEED_DOWN_FALL",  new float[] { 0f, 1f,   0.25f, 0.56f,   0.5f, 0.25f,   0.75f, 0.06f,   1f, 0f } },
        { "SPEED_UP",         new float[] { 0f, 0f,   0.25f, 0.06f,   0.5f, 0.25f,   0.75f, 0.56f,   1f, 1f } },
        { "SCurve",           new float[] { 0f, 0f,   0.25f, 0.16f,   0.5f, 0.5f,   0.75f, 0.84f,   1f, 1f } },
        { "Speed Down Sharp", new float[] { 0f, 0f,   0.25f, 0.68f,   0.5f, 0.94f,   1f, 1f } },
        { "Popup1",           new float[] { 0f, 0f,   0.7f, 1.1f,   1f, 1f } },
        { "Popup2",           new float[] { 0f, 0f,   0.6f, 1.2f,   0.8f, 0.95f,   1f, 1f } },
    };

    public static AnimationCurve GetCurve(CurveType type) {
        return GetCurve(type.ToString());
    }

    public static AnimationCurve GetCurve(string name) {
        float[] keys;
        if (!sCurveKeys.TryGetValue(name, out keys)) {
            GLog.Error("GCurve: no curve named " + name);
            return null;
        }

        Keyframe[] frames = new Keyframe[keys.Length / 2];
        for (int i = 0; i < frames.Length; i++) {
            frames[i] = new Keyframe(keys[2 * i], keys[2 * i + 1]);
        }
        return new AnimationCurve(frames);
    }
}
