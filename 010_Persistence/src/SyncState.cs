/*
 * Defines five int-backed sync states, 0 to 4; Idle is 0, so it is the enum's default value.
 */
namespace Persistence
{
    internal enum SyncState: int
    {
        Idle = 0,

        Syncing = 1,

        Synced = 2,

        Conflicted = 3,

        Failed = 4
    }
}
