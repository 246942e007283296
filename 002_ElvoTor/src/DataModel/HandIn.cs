/*
 * Holds the record of a key coming back: the hand-out it closes, when it was created and a free
 * text. Each setter passes the property name to Changed only when the new value differs from the
 * stored one, so reassigning an equal value reports nothing.
 */
using ElvoTor.DataModel.Base;
using ElvoTor.Utils.LazyFinders;
using System;

namespace ElvoTor.DataModel
{
    /// <summary>
    /// Hand-in of a key; IDHandOut names the hand-out that it closes.
    /// </summary>
    public class HandIn : SystemIndexedEntity<int>
    {
        private int _idHandOut;
        private DateTime _creationDateTime;
        /// <summary>
        /// Starts as an empty string, so the text of a new hand-in never reads null until null is
        /// assigned.
        /// </summary>
        private string _handInText = "";

        public HandIn() : base()
        {
        }

        public int IDHandOut
        {
            get { return _idHandOut; }
            set
            {
                if (_idHandOut == value)
                    return;
                _idHandOut = value;
                Changed(nameof(IDHandOut));
            }
        }

        public DateTime CreationDateTime
        {
            get { return _creationDateTime; }
            set
            {
                if (_creationDateTime == value)
                    return;
                _creationDateTime = value;
                Changed(nameof(CreationDateTime));
            }
        }

        public string HandInText
        {
            get { return _handInText; }
            set
            {
                if (_handInText == value)
                    return;
                _handInText = value;
                Changed(nameof(HandInText));
            }
        }

        /// <summary>
        /// The hand-out that this hand-in closes, found by IDHandOut.
        /// </summary>
        public HandOut HandOut
        {
            // A new HandOutLazyFinder is made on every read and asked with IDSystem and IDHandOut;
            // no result is kept on the hand-in, and while IDHandOut is still 0 the lookup uses id
            // 0.
            get { return new HandOutLazyFinder().Get(IDSystem, IDHandOut); }
        }

    }
}
