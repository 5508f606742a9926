/*
 * Static access to scene-wide managers. The popup, orientation and world-map tutorial managers are
 * looked up on first use and cached. The scene and local-data managers come from GameStart when it
 * exists and are otherwise searched for on every call.
 */
using UnityEngine;

/// <summary>The scene's managers, found once and kept.</summary>
public static class Core
{
    static PopupManager mPopupManager;
    static OrientationManager mOrientationManager;
    static TutorialManagerForWorldMap mTutorialManagerForWorldMap;

    public static PopupManager popupManager
    {
        // A destroyed component compares equal to null under Unity's ==, so the cache is filled
        // again after its object is gone.
        get { return mPopupManager != null ? mPopupManager : (mPopupManager = Find<PopupManager>("PopupManager")); }
    }

    public static Buggle2.GameStart.SceneManager sceneManager
    {
        get { return Buggle2.GameStart.GameStart.Instance() != null ? Buggle2.GameStart.GameStart.Instance().sceneManager : Find<Buggle2.GameStart.SceneManager>("SceneManager"); }
    }

    public static DorteRia.LocalData.LocalDataManager localDataManager
    {
        get { return Buggle2.GameStart.GameStart.Instance() != null ? Buggle2.GameStart.GameStart.Instance().mLocalDataManager : Find<DorteRia.LocalData.LocalDataManager>("LocalDataManager"); }
    }

    public static OrientationManager orientationManager
    {
        get { return mOrientationManager != null ? mOrientationManager : (mOrientationManager = Find<OrientationManager>("OrientationManager")); }
    }

    public static TutorialManagerForWorldMap tutorialManagerForWorldMap
    {
        get { return mTutorialManagerForWorldMap != null ? mTutorialManagerForWorldMap : (mTutorialManagerForWorldMap = Find<TutorialManagerForWorldMap>("TutorialManagerForWorldMap")); }
    }

    public static bool IsNetVerified()
    {
        // Unlike the properties, this one assumes GameStart's instance exists.
        return Buggle2.GameStart.GameStart.Instance().mIRVManager.CurrentNetStatus == InternetReachabilityVerifier.Status.NetVerified;
    }

    static T Find<T>(string name) where T : Component
    {
        GameObject go = GameObject.Find(name);
        T found = go != null ? go.GetComponent<T>() : null;
        // A name match wins; otherwise the result is the first active object of the type found, or
        // null when there is none.
        return found != null ? found : (T)Object.FindObjectOfType(typeof(T));
    }
}
