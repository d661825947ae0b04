/*
 * Declares an internal class PendingRecord that has no members.
 */
namespace RoomUnit
{
    internal class PendingRecord
    {
    }
}
