// Stand-in for the Unity engine: UnityEngine.U2D and UnityEngine.SceneManagement, which the game imports without using anything from them.
namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
    }
}
