namespace MelveVia.ADSync.Manage.Values
{
    /// <summary>
    /// The action's XML type value. A user action is "User" and a group action "Group" followed by
    /// a ChangeActionType name, which the converters take with [4..] and [5..].
    /// </summary>
    public enum ManageActionType
    {
        Test,
        ClearDataCache,
        UserCreation,
        UserDeletion,
        UserMove,
        UserPassword,
        UserRename,
        UserUpdate,
        GroupUpdate,
        GroupMemberAdd,
        GroupMemberRemove,
        GroupPage,
        GroupMembershipPage
    }
}
