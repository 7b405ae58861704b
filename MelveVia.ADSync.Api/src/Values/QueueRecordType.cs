/*
 * Names the two kinds of queue record: groups and group memberships.
 */
namespace MelveVia.ADSync.Api.Values
{
    public enum QueueRecordType
    {
        Group,
        GroupMembership
    }
}
