/*
 * On Awake, creates a MiniGame container under this object, then instantiates mini-game prefabs
 * into it by type key and calls Init on them with that key.
 */
using UnityEngine;

namespace MiniGame
{
    public class MiniGameManager : MonoBehaviour
    {
        Transform _miniGameParentNode;

        void Awake()
        {
            _miniGameParentNode = new GameObject("MiniGame").transform;
            _miniGameParentNode.SetParent(GetComponent<Transform>(), false);
        }

        void Update()
        {
        }

        public void CreateMiniGame(string miniGameType)
        {
            // The resource path is the type key under MiniGame, e.g. MiniGame/WaiterRun.
            var go = ResourcesHelper.LoadAsync("MiniGame/" + miniGameType) as GameObject;
            var miniGame = GameObject.Instantiate(go, _miniGameParentNode, false).GetComponent<MiniGame>();
            miniGame.Init(miniGameType);
        }
    }
}
