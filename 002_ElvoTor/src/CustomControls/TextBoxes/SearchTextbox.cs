namespace ElvoTor.CustomControls.TextBoxes
{
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;

    /// <summary>
    /// The search box of a list: its text is the SearchTextLabel of the view model and searches as
    /// it is typed; Escape clears it.
    /// </summary>
    public class SearchTextbox : TextBox
    {
        #region Constructor
        public SearchTextbox()
        {
            SetBinding(TextProperty, new Binding("SearchTextLabel") { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
        }
        #endregion

        #region Protected Methods
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Escape && Text.Length > 0)
            {
                Text = "";
                e.Handled = true;
                return;
            }

            base.OnKeyDown(e);
        }
        #endregion
    }
}
