/*
 * Constant string keys naming the mini-game types.
 */
namespace MiniGame
{
    public class MiniGameType
    {
        public const string WaiterRun = "WaiterRun";

        public const string Ammunition = "Ammunition";

        public const string CatTeaser = "CatTeaser";
    }
}
