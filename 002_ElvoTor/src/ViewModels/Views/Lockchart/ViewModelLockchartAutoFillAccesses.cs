using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using ElvoTor.Managers.Views.Commands.CommandsParameters;
using ElvoTor.Parameters.Lockchart;
using ElvoTor.Types.Accesses;
using ElvoTor.Utils.Commands;
using ElvoTor.ViewModels.Bases;

namespace ElvoTor.ViewModels.Views.Lockchart
{
    /// <summary>
    /// Dialog of the lockchart's autofill: the first and last row and column of the area, from the
    /// lockchart's items with the selected cell as the default, and the access to fill it with on a
    /// single cylinder and on each side of a double one. OK leaves the
    /// LockchartAutoFillAccessesResultParameter for the lockchart, Cancel leaves none.
    /// </summary>
    public class ViewModelLockchartAutoFillAccesses : ViewModelBase
    {
        public const string VIEW_ID = "ViewLockchartAutoFillAccesses";

        #region Splash Methods

        /// <summary>
        /// Reads the lockchart's selection, whose X points count the rows (as the report settings
        /// read it).
        /// </summary>
        public override void DeferredConstructor()
        {
            LockchartReportSelectionParameter selection = ParameterManager.GetParameter<LockchartReportSelectionParameter>();
            VerticalItems = selection.VerticalItems;
            HorizontalItems = selection.HorizontalItems;
            FirstRow = LastRow = VerticalItems.ElementAtOrDefault(selection.InitialXPoint);
            FirstColumn = LastColumn = HorizontalItems.ElementAtOrDefault(selection.InitialYPoint);

            OKCommand = new RelayCommand(OnOKCommand);
            CloseViewCommandParams = new CloseViewCommandParams(ViewID);
            CloseVisible = true;
        }

        #endregion

        #region UI Binding Methods

        public ICommand OKCommand { get; private set; }

        public ObservableCollection<object> VerticalItems { get; private set; }

        public ObservableCollection<object> HorizontalItems { get; private set; }

        public object FirstRow { get; set; }

        public object LastRow { get; set; }

        public object FirstColumn { get; set; }

        public object LastColumn { get; set; }

        /// <summary>
        /// What a side of a cell is filled with: the access asked for (Plus), its removal asked
        /// for (Minus), or the side left as it is (None).
        /// </summary>
        public AccessType[] AccessTypeValues { get; } = { AccessType.Plus, AccessType.Minus, AccessType.None };

        public AccessType SimpleAccessType { get; set; } = AccessType.Plus;

        public AccessType DoubleAccessAType { get; set; } = AccessType.Plus;

        public AccessType DoubleAccessBType { get; set; } = AccessType.Plus;

        #endregion

        #region Execute Methods

        /// <summary>
        /// The area goes as 0-based columns (X) and rows (Y), first before last whichever way they
        /// were chosen.
        /// </summary>
        private void OnOKCommand(object parameter)
        {
            int firstRow = VerticalItems.IndexOf(FirstRow);
            int lastRow = VerticalItems.IndexOf(LastRow);
            int firstColumn = HorizontalItems.IndexOf(FirstColumn);
            int lastColumn = HorizontalItems.IndexOf(LastColumn);
            ParameterManager.AddParameter(new LockchartAutoFillAccessesResultParameter(Math.Min(firstColumn, lastColumn), Math.Min(firstRow, lastRow), Math.Max(firstColumn, lastColumn), Math.Max(firstRow, lastRow),
                HorizontalItems, VerticalItems, false, SimpleAccessType, DoubleAccessAType, DoubleAccessBType));
            ViewManager.CloseView(ViewID);
        }

        #endregion
    }
}
