/*
 * Abstract base for mini-game behaviours that stores the type key given at Init and destroys its
 * own game object on Destory.
 */
namespace MiniGame
{
    public abstract class MiniGame : UnityEngine.MonoBehaviour
    {
        public string MiniGameType { get; private set; }

        protected bool isGameFinish = false;

        public void Init(string miniGameType)
        {
            MiniGameType = miniGameType;
        }

        public void Destory()
        {
            Destroy(gameObject);
            MiniGameType = null;
        }
    }
}
