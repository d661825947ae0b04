/*
 * Declares a public class RoleAction that has no members.
 */
using UnityEngine;

namespace RoomUnit
{
    public class RoleAction
    {
    }
}
