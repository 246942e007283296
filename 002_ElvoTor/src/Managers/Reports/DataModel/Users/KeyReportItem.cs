/*
 * Flattens one key list row into a report record whose values are all preformatted strings or
 * Telerik units, so a report can bind to plain properties. The constructor does all the work in
 * one pass. It copies text fields, and it runs status, dates, device type, validity and item type
 * through value converters with null target type, parameter and culture. It also derives colors
 * and indentation from the item type and status. Colors are stored as the string form of WPF Color
 * values, so changes to the source adapter after construction are not reflected.
 */
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.Types.Keys;
using ElvoTor.Utils.Keys;
using ElvoTor.ValueConverters.DateAndTime;
using ElvoTor.ValueConverters.Keys;
using System.Windows;
using System.Windows.Media;
using Telerik.Reporting.Drawing;

namespace ElvoTor.Managers.Reports.DataModel.Users {
    public class KeyReportItem {


        #region Constructor
        /// <summary>
        /// Needs a running WPF Application, because broken and lost keys look up a brush resource
        /// on Application.Current. Each converter used must also return the string or
        /// SolidColorBrush that its cast expects.
        /// </summary>
        public KeyReportItem(KeyListItemAdapter keyListItemAdapter) {
            Status = (string)new KeyStatusToStringConverter().Convert(keyListItemAdapter.Status, null, null,null);
            Name = keyListItemAdapter.Name;
            AltMarking = keyListItemAdapter.AltMarking;
            Marking = keyListItemAdapter.Marking;

            KeyHolderFirstName = keyListItemAdapter.KeyHolderFirstName;
            KeyHolderLastName = keyListItemAdapter.KeyHolderLastName;
            KeyHolderFullName = keyListItemAdapter.KeyHolderFullName;
            HandOutDateTime = (string)new DateTimeToStringConverter().Convert(keyListItemAdapter.HandOutDateTime, null, null, null);
            HandInDateTime = (string)new DateTimeToStringConverter().Convert(keyListItemAdapter.HandInDateTime, null, null, null);
            DeviceType = (string)new KeyDeviceTypeToStringConverter().Convert(keyListItemAdapter.DeviceType, null, null, null);
            LastDSTUpdate = (string)new DateTimeNoSecondsToStringConverter().Convert(keyListItemAdapter.LastDSTUpdate, null, null, null);
            ArticleNumber = keyListItemAdapter.ArticleNumber;
            Type = (string)new KeyListTypeToOneLetterStringConverter().Convert(keyListItemAdapter.ID.ItemType, null, null, null);


            // The one-letter code already stored in Type is also copied into exactly one of three
            // column properties, chosen by item type. Key lines go to Type1, mechanical keys and
            // key groups to Type2, and electronic keys to Type3. Any other type leaves all three
            // null, so a report can show each kind in its own column.
            if (keyListItemAdapter.ID.ItemType == KeyListItemType.KeyLine) {
                Type1 = (string)new KeyListTypeToOneLetterStringConverter().Convert(keyListItemAdapter.ID.ItemType, null, null, null);
            }
            if (keyListItemAdapter.ID.ItemType == KeyListItemType.MechanicalKey || keyListItemAdapter.ID.ItemType == KeyListItemType.KeyGroup) {
                Type2 = (string)new KeyListTypeToOneLetterStringConverter().Convert(keyListItemAdapter.ID.ItemType, null, null, null);
            }
            if (keyListItemAdapter.ID.ItemType == KeyListItemType.ElectronicKey) {
                Type3 = (string)new KeyListTypeToOneLetterStringConverter().Convert(keyListItemAdapter.ID.ItemType, null, null, null);
            }

            // The boolean argument selects the Excel variant of the type's background color; both
            // results are kept as color strings.
            BackgroundColor = new KeyUtils().KeyTypeToBackgroundColorForReport(keyListItemAdapter.ID.ItemType, false).Color.ToString();
            BackgroundColorForExcel = new KeyUtils().KeyTypeToBackgroundColorForReport(keyListItemAdapter.ID.ItemType, true).Color.ToString();

            // A broken or lost status overrides the type colors. Both the normal and Excel
            // backgrounds become the KeyBrokenOpaqueColor resource, which must resolve to a
            // SolidColorBrush or this line throws.
            if (keyListItemAdapter.Status == KeyStatus.Broken || keyListItemAdapter.Status == KeyStatus.Lost) {
                BackgroundColor = ((SolidColorBrush) Application.Current.FindResource("KeyBrokenOpaqueColor")).Color.ToString();
                BackgroundColorForExcel = BackgroundColor;
            }

            // TypeColor comes from a separate brush converter, so it can differ from the
            // background chosen for the same item type above.
            TypeColor = ((SolidColorBrush)new KeyListTypeToBrushConverter().Convert(keyListItemAdapter.ID.ItemType, null, null, null)).Color.ToString();
            ValidityMode = (string)new KeyValidityTypeToStringConverter().Convert(keyListItemAdapter.ValidityMode, null, null, null);
            ValidityFrom = (string)new DateTimeToStringConverter().Convert(keyListItemAdapter.ValidityFrom, null, null, null);
            ValidityTo = (string)new DateTimeToStringConverter().Convert(keyListItemAdapter.ValidityTo, null, null, null);
            LastRemoteUpdate = (string)new DateTimeToStringConverter().Convert(keyListItemAdapter.LastRemoteUpdate, null, null, null);
            RevalidationTo = (string)new DateTimeToStringConverter().Convert(keyListItemAdapter.RevalidationTo, null, null, null);

            // Indents rows in points to show hierarchy by item type. A key line gets 0 outer and 3
            // inner, a mechanical key or key group 10 and 5, and an electronic key 20 and 15. Any
            // other type falls back to the key line values.
            switch (keyListItemAdapter.ID.ItemType) {
                case KeyListItemType.KeyLine:
                    PaddingLeftExternal = Unit.Point(0);
                    PaddingLeft = Unit.Point(3);
                    break;
                case KeyListItemType.MechanicalKey:
                    PaddingLeftExternal = Unit.Point(10);
                    PaddingLeft = Unit.Point(5);
                    break;
                case KeyListItemType.ElectronicKey:
                    PaddingLeftExternal = Unit.Point(20);
                    PaddingLeft = Unit.Point(15);
                    break;
                case KeyListItemType.KeyGroup:
                    PaddingLeftExternal = Unit.Point(10);
                    PaddingLeft = Unit.Point(5);
                    break;
                default:
                        PaddingLeftExternal = Unit.Point(0);
                    PaddingLeft = Unit.Point(3);
                    break;
            }
          
            // Text color follows key status rather than item type, and is set independently of the
            // broken or lost background override.
            ForegroundColor = ((SolidColorBrush)new KeyStatusToBrushConverter().Convert(keyListItemAdapter.Status, null, null, null)).Color.ToString();

        }

        #endregion Constructor
        #region Properties
        public string Name { get; set; }
        public string SecondName { get; set; }
        public string Marking { get; set; }
        public string AltMarking { get; set; }
        public string Status { get; set; }
        public string Type { get; set; }
        public string Type1 { get; set; }
        public string Type2 { get; set; }
        public string Type3 { get; set; }
        public string TypeColor { get; set; }
        public string KeyHolderFirstName { get; set; }
        public string KeyHolderLastName { get; set; }
        public string KeyHolderFullName { get; set; }
        public string HandOutDateTime { get; set; }
        public string HandInDateTime { get; set; }
        public string DeviceType { get; set; }
        public string LastDSTUpdate { get; set; }
        public string ArticleNumber { get; set; }
        public string BackgroundColor { get; set; }
        public string ForegroundColor { get; set; }
        /// <summary>
        /// Inner left indent in points, set from the item type in the constructor;
        /// PaddingLeftExternal below holds the larger outer indent.
        /// </summary>
        public Unit PaddingLeft { get; set; }
        public Unit PaddingLeftExternal { get; set; }
        public string BackgroundColorForExcel { get; set; }
        public string ValidityMode { get; set; }
        public string ValidityFrom { get; set; }
        public string ValidityTo { get; set; }
        public string LastRemoteUpdate { get; set; }
        public string RevalidationTo { get; set; }
        #endregion Properties


    }
}
