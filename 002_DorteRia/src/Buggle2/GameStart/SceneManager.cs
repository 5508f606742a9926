using UnityEngine;

namespace Buggle2.GameStart
{
    /// <summary>
    /// The game runs in one Unity scene: a "scene" is one of three roots (the title, the world map and
    /// gameplay), and loading one turns it on, the others off, and starts it. Also shows the loading
    /// overlay that covers the screen while a request is pending.
    /// </summary>
    public class SceneManager : MonoBehaviour
    {
        public enum SceneType
        {
            Title,
            WorldMap,
            GamePlay
        }

        public SceneType currentSceneType = SceneType.Title;

        public Title title;
        public WorldMapManager worldMap;
        public GamePlay_Main gamePlay;
        public GameObject loadingScene;

        public void Force_Start()
        {
            LoadScene(SceneType.Title);
        }

        public void LoadScene(SceneType type)
        {
            // The popups of the scene being left are closed while it is still the current one.
            if (Core.popupManager != null && Core.popupManager.popups_Transform != null)
            {
                Core.popupManager.TurnOffAll();
            }

            currentSceneType = type;

            title.gameObject.SetActive(type == SceneType.Title);
            worldMap.gameObject.SetActive(type == SceneType.WorldMap);
            gamePlay.gameObject.SetActive(type == SceneType.GamePlay);

            switch (type)
            {
                case SceneType.Title:
                    // Back on the title the loading screen is down, and the next map entry signs in again
                    // (the player may sign in or out here).
                    HideLoadingScene();
                    GameStartDatas.isReservedFirstLoadingEnd = false;
                    title.Force_Start();
                    break;
                case SceneType.WorldMap:
                    worldMap.Force_Start();
                    break;
                case SceneType.GamePlay:
                    GameStart.Instance().TurnOnLoadingCircleClip();
                    gamePlay.Force_Start();
                    break;
            }
        }

        public void ShowLoadingScene()
        {
            loadingScene.SetActive(true);
        }

        public void HideLoadingScene()
        {
            loadingScene.SetActive(false);
        }

        public bool IsLoadingSceneActive()
        {
            return loadingScene.activeSelf;
        }
    }
}
