namespace ElvoTor.Actions.Interfaces
{
    using ElvoTor.DataModel;

    /// <summary>
    /// Definition of the User actions.
    /// </summary>
    public interface IUserActions
    {
        /// <summary>
        /// Returns null on every failure after showing the reason to the operator. Callers should
        /// only test for null and must not show another message.
        /// </summary>
        CKey GetApproverCKey();
    }
}
