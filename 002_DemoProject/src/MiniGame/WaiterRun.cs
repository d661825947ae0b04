/*
 * A MiniGame subclass holding a reference to an enemy object.
 */
using UnityEngine;

namespace MiniGame
{
    public class WaiterRun : MiniGame
    {
        GameObject _enemyObj;
    }
}
