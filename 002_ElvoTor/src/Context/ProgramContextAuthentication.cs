/*
 * Holds who is currently authenticated: the user, the CKey, the user's rights and the CKey's
 * accesses. All four are plain get/set properties with no change notification, and each stays null
 * until assigned. Saving columns reads AuthenticatedUser.ID, so the user must be set before that
 * command runs.
 */
using ElvoTor.DataModel;

namespace ElvoTor.Context
{
    public sealed class ProgramContextAuthentication
    {
        private User _AuthenticatedUser;

        private CKey _AuthenticatedCKey;

        private UserRightItems _UserRights;

        private Accesses _CKeyAccesses;

        public ProgramContextAuthentication()
        {
        }

        public User AuthenticatedUser
        {
            get
            {
                return _AuthenticatedUser;
            }

            set
            {
                _AuthenticatedUser = value;
            }
        }

        public CKey AuthenticatedCKey
        {
            get
            {
                return _AuthenticatedCKey;
            }

            set
            {
                _AuthenticatedCKey = value;
            }
        }

        public UserRightItems UserRights
        {
            get
            {
                return _UserRights;
            }

            set
            {
                _UserRights = value;
            }
        }

        public Accesses CKeyAccesses
        {
            get
            {
                return _CKeyAccesses;
            }

            set
            {
                _CKeyAccesses = value;
            }
        }
    }
}
