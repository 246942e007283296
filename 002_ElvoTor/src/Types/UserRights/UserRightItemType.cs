/*
 * Enumerates the user rights; values follow declaration order from zero, so JobList is 0 and
 * HandInOutUserKey is 8.
 */
namespace ElvoTor.Types.UserRights
{
    /// <summary>
    /// User rights.
    /// </summary>
    public enum UserRightItemType
    {
        JobList,
        SendJobsToCKey,
        PrintLockChart,
        PrintCylinderList,
        PrintKeyList,
        SelfCreatedCylinders,
        SelfCreatedKeys,
        CKeyHandInOutListLostBroken,
        HandInOutUserKey
    }
}
