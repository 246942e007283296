/*
 * Stores a named text template and its template type for handing keys out or in; each setter calls
 * Changed with its property name only when the new value differs from the stored one.
 */
using ElvoTor.DataModel.Base;
using ElvoTor.Types.Configuration;

namespace ElvoTor.DataModel
{
    /// <summary>
    /// Text template offered when a key is handed out or in.
    /// </summary>
    public class HandOutInTextTemplate : SystemIndexedEntity<int>
    {
        private string _name = "";
        /// <summary>
        /// Strings are compared by value here, so assigning equal text held in another string
        /// instance does not call Changed.
        /// </summary>
        private string _templateText = "";
        private HandOutInTextTemplateType _templateType;

        public HandOutInTextTemplate() : base()
        {
        }

        public string Name
        {
            get { return _name; }
            set
            {
                if (_name == value)
                    return;
                _name = value;
                Changed(nameof(Name));
            }
        }

        public string TemplateText
        {
            get { return _templateText; }
            set
            {
                if (_templateText == value)
                    return;
                _templateText = value;
                Changed(nameof(TemplateText));
            }
        }

        /// <summary>
        /// Starts at the 0 value of the enum until assigned.
        /// </summary>
        public HandOutInTextTemplateType TemplateType
        {
            get { return _templateType; }
            set
            {
                if (_templateType == value)
                    return;
                _templateType = value;
                Changed(nameof(TemplateType));
            }
        }
    }
}
