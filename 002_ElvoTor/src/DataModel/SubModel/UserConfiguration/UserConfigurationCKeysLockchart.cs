/*
 * Holds view settings for a lockchart screen: whether the header is expanded, two splitter
 * positions, a zoom value and a flipped flag. The constructor sets their defaults.
 */
using ElvoTor.Utils.Base;

namespace ElvoTor.DataModel.SubModel.UserConfiguration
{
    public class UserConfigurationCKeysLockchart
    {
        private bool _HeaderExpanded;
        private double _SplitterLeft;
        private double _SplitterTop;
        private int _ZoomValue;
        private bool _Flipped;

        /// <summary>
        /// Defaults are header expanded, both splitters at 200, zoom 3 and not flipped.
        /// UserConfigurationLockchart uses 320 and zoom 1 instead.
        /// </summary>
        public UserConfigurationCKeysLockchart()
        {
            HeaderExpanded = true;
            SplitterLeft = 200;
            SplitterTop = 200;
            ZoomValue = 3;
            Flipped = false;
        }

        public bool HeaderExpanded { get => _HeaderExpanded; set => _HeaderExpanded = value; }
        public double SplitterLeft { get => _SplitterLeft; set => _SplitterLeft = value; }
        public double SplitterTop { get => _SplitterTop; set => _SplitterTop = value; }
        public int ZoomValue { get => _ZoomValue; set => _ZoomValue = value; }
        public bool Flipped { get => _Flipped; set => _Flipped = value; }
    }
}
