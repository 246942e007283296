namespace ElvoTor.Actions.Interfaces
{
    using ElvoTor.DataModel;

    /// <summary>
    /// Definition of the Hand in actions.
    /// </summary>
    public interface IHandInActions
    {
        /// <summary>
        /// Hands in a programmable key: the key goes back to stock with no user, the hand-out gets
        /// this hand-in and the user's key link is cleared. Returns false on a missing right or an
        /// exception.
        /// </summary>
        bool HandInCKey(HandIn handIn, bool silent);

        /// <summary>
        /// Hands in an electronic key and, when accessesCleaned is true, also strips its validity
        /// window, schedule and dynamic cylinder accesses. Returns false only on a missing right or
        /// an exception. A failed access cleanup still returns true.
        /// </summary>
        bool HandInElectronicKey(HandIn handIn, bool accessesCleaned, bool silent);

        /// <summary>
        /// Hands in a mechanical key. Returns false on a missing right or an exception.
        /// </summary>
        bool HandInMechanicalKey(HandIn handIn, bool silent);

        /// <summary>
        /// Hands in the mechanical, electronic or C-Key given, closing its hand-out.
        /// </summary>
        void HandInKey(object key);

        void ShowSelectHandInCKeyList();

        void ShowSelectHandInKeyList();

        void ShowSelectHandInTextTemplateList();
    }
}
