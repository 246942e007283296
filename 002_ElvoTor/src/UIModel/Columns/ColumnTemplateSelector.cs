/*
 * Chooses a cell template for a Telerik grid. For each cell it takes the column's data member name
 * and compares it against the lookup fields by property name and declaring type. It then reads
 * that property from the row item and returns a highlight template when the value contains any
 * listed text. In every other case it returns null.
 */
namespace ElvoTor.UIModel.Columns
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Media;
    using Telerik.Windows.Controls;

    /// <summary>
    /// Marks the cells that hold a searched text: a cell whose column shows a property listed in
    /// the lookup fields, and whose value holds one of the texts listed for it, is shown bold on a
    /// yellow background.
    /// </summary>
    public class ColumnTemplateSelector : DataTemplateSelector
    {
        #region Private Fields
        /// <summary>
        /// Maps each searchable property to the texts to look for in it; the dictionary is held by
        /// reference, so changes the caller makes after construction are seen on the next
        /// SelectTemplate call.
        /// </summary>
        private readonly Dictionary<PropertyInfo, ObservableCollection<string>> lookupFields;
        #endregion

        #region Constructor
        public ColumnTemplateSelector(Dictionary<PropertyInfo, ObservableCollection<string>> lookupFields)
        {
            this.lookupFields = lookupFields;
        }
        #endregion

        #region Public Methods
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var column = (container as DataGridCell)?.Column as GridViewDataColumn;
            string path = column?.GetDataMemberName();
            // Returns null without searching when the item, the lookup map or the member name is
            // missing.
            if (item == null || lookupFields == null || string.IsNullOrEmpty(path))
                return null;

            foreach (KeyValuePair<PropertyInfo, ObservableCollection<string>> field in lookupFields)
            {
                // A field applies only if its property name equals the column's member name and
                // the item is an instance of the property's declaring type; a Name property
                // declared on one type never matches a row of an unrelated type bound to Name.
                if (field.Key.Name != path || !field.Key.DeclaringType.IsInstanceOfType(item) || field.Value == null)
                    continue;

                // Reads the property by reflection and turns it into text with ToString; a null
                // property value skips this field.
                string value = field.Key.GetValue(item, null)?.ToString();
                // Null or empty search texts are ignored, and matching is a case-insensitive
                // substring test in the current culture; for example, value "Main Door" with text
                // "door" gives IndexOf 5, so the cell is highlighted, and the first matching field
                // wins.
                if (value != null && field.Value.Any(text => !string.IsNullOrEmpty(text) && value.IndexOf(text, StringComparison.CurrentCultureIgnoreCase) >= 0))
                    return HighlightTemplate(column.DataMemberBinding);
            }

            return null;
        }
        #endregion

        #region Private Methods
        private static DataTemplate HighlightTemplate(Binding binding)
        {
            var text = new FrameworkElementFactory(typeof(TextBlock));
            // Builds a new binding with only the path and converter of the column's binding, so
            // the text reads as it would in the normal cell; other settings of the original
            // binding are not carried over.
            text.SetBinding(TextBlock.TextProperty, new Binding(binding.Path.Path) { Converter = binding.Converter });
            text.SetValue(TextBlock.FontWeightProperty, FontWeights.Bold);
            text.SetValue(TextBlock.BackgroundProperty, Brushes.Yellow);

            var template = new DataTemplate { VisualTree = text };
            // Seal freezes the template so it can no longer be changed; a new template is built
            // for every matching cell rather than cached.
            template.Seal();
            return template;
        }
        #endregion
    }
}
