/*
 * Holds UI state: two taskbar visibility flags, a culture-based language and flow direction, a
 * low-resolution flag and the login window. The two taskbar flags notify on every assignment.
 * Language and flow direction are computed on first read and then cached, so later culture changes
 * do not affect them.
 */
using System.Windows;

using ElvoTor.Utils.Base;

namespace ElvoTor.Context
{
    public class ProgramContextUI : PropertyChangedNotifier
    {
        private bool _ShowInTaskBar;

        private bool _ShowMessageDialogInTaskBar;

        /// <summary>
        /// Typed as object and built on first access; there is no setter, so the cached value
        /// cannot be replaced.
        /// </summary>
        private object _LanguageProperty;

        private object _FlowDirectionProperty;

        private bool _IsLowResolution;

        private object _LoginWindow;

        public ProgramContextUI()
        {
        }

        public bool ShowInTaskBar
        {
            get
            {
                return _ShowInTaskBar;
            }

            set
            {
                _ShowInTaskBar = value;

                Changed("ShowInTaskBar");
            }
        }

        public bool ShowMessageDialogInTaskBar
        {
            get
            {
                return _ShowMessageDialogInTaskBar;
            }

            set
            {
                _ShowMessageDialogInTaskBar = value;

                Changed("ShowMessageDialogInTaskBar");
            }
        }

        public object LanguageProperty
        {
            get
            {
                if (_LanguageProperty == null)
                {
                    // Built from the CurrentCulture's IETF tag at the moment of first access.
                    _LanguageProperty = System.Windows.Markup.XmlLanguage.GetLanguage(
                        System.Globalization.CultureInfo.CurrentCulture.IetfLanguageTag);
                }

                return _LanguageProperty;
            }
        }

        public object FlowDirectionProperty
        {
            get
            {
                if (_FlowDirectionProperty == null)
                {
                    // Uses CurrentUICulture, while LanguageProperty uses CurrentCulture, so the
                    // two values can come from different cultures.
                    _FlowDirectionProperty = System.Globalization.CultureInfo.CurrentUICulture.TextInfo.IsRightToLeft ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;
                }

                return _FlowDirectionProperty;
            }
        }

        public bool IsLowResolution
        {
            get
            {
                return _IsLowResolution;
            }

            set
            {
                _IsLowResolution = value;
            }
        }

        /// <summary>
        /// The setter accepts only a Window, so the cast in the getter always matches, and null
        /// stays null.
        /// </summary>
        public Window LoginWindow
        {
            get
            {
                return (Window)_LoginWindow;
            }

            set
            {
                _LoginWindow = value;
            }
        }
    }
}
