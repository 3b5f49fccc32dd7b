/*
 * Holds one Bootcamp object per propBootcamp entry in a lazily created singleton and forwards Init
 * and scene enter and leave to each of them. CheckBlockById answers whether a given entry is still
 * locked and can show its block message.
 */
using UnityEngine;
using System.Collections;
using System;
using GameConfig;
using System.Collections.Generic;

public class BootcampMgr {

    // Tutorial blocks (DefineValue.BOOTCAMP_ENTER_CARDSET / BOOTCAMP_ENTER_BAG).
    public static class BootcampStep { public const int NEW_CARD_SET_GET = 10002; public const int BTN_DRESSING_SWITCH = 10006; }

    private static BootcampMgr instance;

    private List<Bootcamp> data;

    private BootcampMgr() {
        data = new List<Bootcamp>();
        PropBootcamp prop = GameConfig.Prop.propBootcamp;
        foreach (DictionaryEntry pair in prop) {
            BootcampData temp = (BootcampData)pair.Value;
            if (string.IsNullOrEmpty(temp.ClassName)) {
                data.Add(new Bootcamp(temp.Id));
            } else {
                // A non-empty ClassName must name a type Type.GetType can resolve that has a
                // constructor taking the id, such as BootcampCreateCardSet.
                Type type = Type.GetType(temp.ClassName);
                object obj = Activator.CreateInstance(type, temp.Id);
                data.Add((Bootcamp)obj);
            }
        }
    }

    public static BootcampMgr Instance {
        get {
            if (instance == null) {
                instance = new BootcampMgr();
            }
            return instance;
        }
    }

    public List<Bootcamp> Data {
        get {
            return data;
        }
    }

    /// <summary>
    /// Linear search; returns the first entry with that id or null.
    /// </summary>
    public Bootcamp GetItemById(int id) {
        foreach (Bootcamp item in data) {
            if (item.Id == id) {
                return item;
            }
        }
        return null;
    }

    public void Init() {
        foreach (Bootcamp item in data) {
            item.Init();
        }
    }
    public void OnSceneEnter() {
        foreach (Bootcamp item in data) {
            item.OnSceneEnter();
        }
    }

    public void OnSceneLeave() {
        foreach (Bootcamp item in data) {
            item.OnSceneLeave();
        }
    }

    /// <summary>
    /// Unknown ids count as not blocked. For a known id the condition is checked live through
    /// Executed, and with msg true the block message is shown before returning true.
    /// </summary>
    public bool CheckBlockById(int id, bool msg = true) {
        Bootcamp item = GetItemById(id);
        if (item != null && !item.Executed) {
            if (msg) {
                item.OnClickBlock(null);
            }
            return true;
        }
        return false;
    }
}
