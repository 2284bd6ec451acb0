/*
 * Keeps one shared dictionary of MenuCardParam objects keyed by instanceId, reached through the
 * Instance property, which creates the container on first read. Callers add, look up, remove and
 * clear entries by id. getMenuCardParamList builds a new list of the current values, so changing
 * that list leaves the dictionary as it is.
 */
using System.Collections.Generic;

public class CardParameterContainer {
    private Dictionary<ulong, MenuCardParam> menuCardParamList = new Dictionary<ulong, MenuCardParam>();
    private static CardParameterContainer instance = null;
    public static CardParameterContainer Instance {
        get {
            if (instance == null) {
                instance = new CardParameterContainer();
            }
            return instance;
        }
    }

    /// <summary>
    /// If isOverWrite is false and the id already exists, the stored entry is kept and false is
    /// returned. Every other path stores the passed object and returns true.
    /// </summary>
    public bool add(MenuCardParam menuCardParam, bool isOverWrite = true) {
        if (menuCardParamList.ContainsKey(menuCardParam.instanceId)) {
            if (isOverWrite) {
                menuCardParamList[menuCardParam.instanceId] = menuCardParam;
                return true;
            } else {
                return false;
            }
        } else {
            menuCardParamList[menuCardParam.instanceId] = menuCardParam;
            return true;
        }
    }

    public MenuCardParam getMenuCardParam(ulong instanceId) {
        // An unknown id returns null rather than throwing.
        if (!menuCardParamList.ContainsKey(instanceId)) return null;
        return menuCardParamList[instanceId];
    }

    public bool remove(MenuCardParam menuCardParam) {
        return menuCardParamList.Remove(menuCardParam.instanceId);
    }

    public bool remove(ulong instanceId) {
        return menuCardParamList.Remove(instanceId);
    }

    public void clear() {
        menuCardParamList.Clear();
    }

    public List<MenuCardParam> getMenuCardParamList() {
        var list = new List<MenuCardParam>();
        foreach (KeyValuePair<ulong, MenuCardParam> kvp in menuCardParamList) {
            list.Add(kvp.Value);
        }
        return list;
    }
}
