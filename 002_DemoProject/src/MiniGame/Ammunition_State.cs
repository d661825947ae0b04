/*
 * Enumerates four internal ammunition states: prepare, launch, recycle and stop.
 */
namespace MiniGame
{
    internal enum Ammunition_State
    {
        prepare,
        launch,
        recycle,
        stop
    }
}
