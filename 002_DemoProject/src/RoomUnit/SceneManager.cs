/*
 * Loads the scene's prefabs one at a time at startup and announces when it is done. Five config
 * paths are paired by index with five parent objects. For each config, the Load coroutine
 * instantiates every listed prefab under the matching parent and reports progress between items.
 * After the last prefab of the last config it dispatches "loadScene", removes that listener and
 * destroys itself.
 */
using System.Collections;
using UnityEngine;

namespace RoomUnit
{
    public class SceneManager : MonoBehaviour
    {
        [System.Serializable]
        private class SceneObjPath
        {
            public string path;
        }

        /// <summary>
        /// Entry i here and entry i in _parentsName must name the same group, because _configIndex
        /// selects both.
        /// </summary>
        private string[] _configPaths = new[] {
        "ScenePrefab/DecorateConfig",
        "ScenePrefab/BiologyConfig",
        "ScenePrefab/AchievementConfig",
        "ScenePrefab/RoomConfig",
        "ScenePrefab/Collider2DConfig"
    };

        private string[] _parentsName = new[] { "Decorate", "Biology", "Achievement", "Room", "Collider2D" };
        private System.Collections.Generic.List<Transform> _parents = new System.Collections.Generic.List<Transform>();

        private int _loadResourceCount;
        private int _resourceIndex;
        private int _resourceCount;

        private int _configIndex;
        private int _configCount;
        private UnityJsonConfig<SceneObjPath> _config;

        private void Awake()
        {
            _configCount = _configPaths.Length;

            foreach (var item in _parentsName)
            {
                // Each named object must already exist in the scene, or GameObject.Find returns
                // null and reading .transform throws.
                _parents.Add(GameObject.Find(item).transform);
            }
            LoadConfig();
        }

        private void LoadConfig()
        {
            // Loads the config at _configIndex and starts the prefab loop at _resourceIndex, which
            // Load resets to 0 before each new config.
            _config = UnityJsonHelper.LoadConfig<UnityJsonConfig<SceneObjPath>>(_configPaths[_configIndex]);
            _resourceCount = _config.ConfigInfo.Count;
            StartCoroutine("Load");
        }

        private void Finish()
        {
            _config = null;
            _parents.Clear();
        }

        private IEnumerator Load()
        {
            ResourceRequest request = Resources.LoadAsync(_config.ConfigInfo[_resourceIndex].path);
            yield return request;

            // worldPositionStays false keeps the prefab's own local transform relative to its
            // group parent.
            GameObject obj = Instantiate((GameObject)request.asset, _parents[_configIndex], false);

            // A short pause between prefabs spreads instantiation over frames.
            yield return new WaitForSeconds(0.02f);
            _resourceIndex += 1;
            // Each item starts a fresh Load coroutine instead of looping. For example, with three
            // entries, items 0 and 1 send a progress message and item 2 moves on to the next
            // config.
            if (_resourceIndex < _resourceCount)
            {
                ++_loadResourceCount;
                Singleton<UnitUIManager>.Instance.SendMessage("LoadingSchedule", "loding", null);
                StartCoroutine("Load");
            }
            else
            {
                ++_configIndex;
                if (_configIndex < _configCount)
                {
                    _resourceIndex = 0;
                    LoadConfig();
                }
                else
                {
                    Finish();
                    Singleton<EventManager>.Instance.DispatchEvent("loadScene", null);
                    // Removing the listener right after dispatch lets GameManager's
                    // LoadSceneFinish run only once.
                    Singleton<EventManager>.Instance.RemoveEventListener("loadScene");
                    Destroy(GetComponent<SceneManager>());
                }
                yield return null;
            }
        }
    }
}
