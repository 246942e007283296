/*
 * Holds settings for remote connections: three certificate thumbprints, a revalidation period and
 * whether to show the run-as-administrator option. All five are plain properties with no change
 * notification. The thumbprints start null, the period starts at zero and ShowRunAsAdmin starts
 * true.
 */
namespace ElvoTor.Context
{
    public sealed class ProgramContextRemote
    {
        private string _ControllerCertificateThumbprint;

        private string _CLMCertificateThumbprint;

        private string _ControllerGenericCertificateThumbprint;

        /// <summary>
        /// No unit is applied here; the value is stored and returned exactly as given.
        /// </summary>
        private int _RevalidationPeriod;

        /// <summary>
        /// The only field with a non-default initial value, so ShowRunAsAdmin reads true until
        /// something assigns false.
        /// </summary>
        private bool _ShowRunAsAdmin = true;

        public ProgramContextRemote()
        {
        }

        public string ControllerCertificateThumbprint
        {
            get
            {
                return _ControllerCertificateThumbprint;
            }

            set
            {
                _ControllerCertificateThumbprint = value;
            }
        }

        public string CLMCertificateThumbprint
        {
            get
            {
                return _CLMCertificateThumbprint;
            }

            set
            {
                _CLMCertificateThumbprint = value;
            }
        }

        public string ControllerGenericCertificateThumbprint
        {
            get
            {
                return _ControllerGenericCertificateThumbprint;
            }

            set
            {
                _ControllerGenericCertificateThumbprint = value;
            }
        }

        public bool ShowRunAsAdmin
        {
            get
            {
                return _ShowRunAsAdmin;
            }

            set
            {
                _ShowRunAsAdmin = value;
            }
        }

        public int RevalidationPeriod
        {
            get
            {
                return _RevalidationPeriod;
            }

            set
            {
                _RevalidationPeriod = value;
            }
        }
    }
}
