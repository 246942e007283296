/*
 * Attaches a column layout model to a Telerik RadGridView, builds the grid's columns from it and
 * keeps the model in step when the user reorders or resizes columns. Setting the Columns value
 * subscribes the grid's load, reorder and width events, then generates columns at once, or waits
 * for DataLoaded when no items are bound yet. The reorder and resize handlers change the model,
 * run the attached ColumnsChangedCommand and rebuild every column. Four static flags, shared by
 * every grid using these properties, gate a one-time width setup. It runs from the last generated
 * column's Loaded event once both the grid and its data have loaded.
 */
using ElvoTor.Commands.CommandsParameters;
using ElvoTor.Context;
using ElvoTor.Themes;
using ElvoTor.Themes.Utils;
using ElvoTor.UIModel.Columns;
using ElvoTor.Utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing.Text;
using System.Reflection;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
namespace ElvoTor.CustomControls.AttachedProperties
{
    public class ColumnsAttachedProperty
    {
        /// <summary>
        /// Static flags hold one state for all grids: data present, grid loaded, last column of the
        /// latest generation added, and whether the one-time width setup may still run.
        /// </summary>
        private static bool _DataLoaded = false;
        private static bool _GridLoaded = false;
        private static bool _LastColumnAdded = false;
        private static bool _CanSetupColumnsWidth = false;
        /// <summary>
        /// Setting this value triggers OnColumnPropertyChanged, which wires the grid and
        /// regenerates its columns.
        /// </summary>
        public static readonly DependencyProperty ColumnsProperty = DependencyProperty.RegisterAttached("Columns", typeof(ColumnsDataModel), typeof(ColumnsAttachedProperty), new PropertyMetadata(new PropertyChangedCallback(OnColumnPropertyChanged)));

        /// <summary>
        /// Command run with the changed model after a reorder or resize; without it both handlers
        /// and the load-time width setup do nothing.
        /// </summary>
        public static readonly DependencyProperty ColumnsChangedCommandProperty = DependencyProperty.RegisterAttached("ColumnsChangedCommand", typeof(ICommand), typeof(ColumnsAttachedProperty));

        [System.ComponentModel.Description("Fields to show")]
        [AttachedPropertyBrowsableForType(typeof(RadGridView))]
        [System.ComponentModel.Category("Attached")]
        public static ColumnsDataModel GetColumns(DependencyObject dobj)
        {
            return dobj.GetValue(ColumnsProperty) as ColumnsDataModel;
        }

        public static void SetColumns(DependencyObject dobj, ColumnsDataModel value)
        {
            dobj.SetValue(ColumnsProperty, value);
        }

        public static void SetColumnsChangedCommand(DependencyObject o, ColumnsDataModel value)
        {
            o.SetValue(ColumnsChangedCommandProperty, value);
        }

        [AttachedPropertyBrowsableForType(typeof(RadGridView))]
        [System.ComponentModel.Description("Command to execute when picked fields changed")]
        [System.ComponentModel.Category("Attached")]
        public static ICommand GetColumnsChangedCommand(DependencyObject o)
        {
            return o.GetValue(ColumnsChangedCommandProperty) as ICommand;
        }
        private static void OnColumnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)

        {

            // Only a RadGridView target is handled, and a null new value leaves the grid's columns
            // and handlers as they are.
            var grid = d as RadGridView;

            if (grid == null)
                return;

            var pickedFields = (ColumnsDataModel)e.NewValue;
            if (pickedFields == null)
                return;

            // Get the numer of allowed columns
            var maxColumns = (((FrameworkElement)grid).Tag as int?) ?? 0;

            // Events
            grid.ColumnWidthChanged -= Grid_ColumnWidthChanged;
            // Removing before adding keeps one subscription per handler when the Columns value is
            // set again on the same grid.
            grid.ColumnReordering -= Grid_ColumnReordering;
            grid.Loaded -= grid_Loaded;


            grid.ColumnWidthChanged += Grid_ColumnWidthChanged;
            grid.ColumnReordering += Grid_ColumnReordering;
            grid.Loaded += grid_Loaded;

            // The flags are reset for the new layout: with items bound, width setup is allowed
            // now; with no ItemsSource, generation and width setup wait for Grid_DataLoaded, which
            // stays subscribed afterwards.
            grid.DataLoaded -= Grid_DataLoaded;
            _LastColumnAdded = false;
            _CanSetupColumnsWidth = true;
            _DataLoaded = true;
            if (grid.ItemsSource == null)
            {
                grid.DataLoaded += Grid_DataLoaded;
                _CanSetupColumnsWidth = false;
                _DataLoaded = false;
                return;
            }

            // Create columns
            GenerateColumns(grid, pickedFields, maxColumns);
        }

        /// <summary>
        /// Marks the grid loaded and, if data already arrived, applies stored widths now; with no
        /// ColumnsChangedCommand it returns before setting _GridLoaded.
        /// </summary>
        private static void grid_Loaded(object sender, RoutedEventArgs e)
        {
            var grid = sender as RadGridView;
            if (grid == null)
                return;

            // Get the command
            if (grid.GetValue(ColumnsChangedCommandProperty) == null)
                return;

            var pickedFields = (ColumnsDataModel)grid.GetValue(ColumnsProperty);
            if (_DataLoaded)
                SetupColumnsWidth(grid, pickedFields);

            _GridLoaded = true;
        }

        // Column order changed
        private static void Grid_ColumnReordering(object sender, ColumnReorderingEventArgs e)
        {
            // When the handler reaches its end, the grid's own move is cancelled; the field is
            // moved inside the model instead and all columns are rebuilt from it, so model order
            // and column order match.
            var grid = (RadGridView)sender;
            if (grid == null) return;
            var newPosition = e.NewDisplayIndex;
            var oldPosition = e.Column.DisplayIndex;

            // A column with no display position is not moved.
            if (oldPosition < 0)
                return;

            // In the key and cylinder list views the first position is kept, so a drop there is
            // cancelled outright.
            if (newPosition == 0)
            {
                if (grid.DataContext is ViewModels.Fragments.Keys.ViewModelFragmentKeyList ||
                    grid.DataContext is ViewModels.Fragments.Cylinders.ViewModelFragmentCylinderList)
                {
                    e.Cancel = true;
                    return;
                }
            }

            // Get the command
            var command = (ICommand)grid.GetValue(ColumnsChangedCommandProperty);
            if (command == null)
                return;

            var pickedFields = (ColumnsDataModel)grid.GetValue(ColumnsProperty);
            // IsReordering blocks a second reorder until GenerateColumns clears it; it is also
            // cleared if the command refuses, since no rebuild follows then.
            if (pickedFields.IsReordering)
                return;

            pickedFields.IsReordering = true;
            // Display positions are 0-based indexes into Fields, e.g. dragging from 3 to 1 removes
            // Fields[3] and inserts it at 1, shifting the old items 1 and 2 to 2 and 3.
            var field = pickedFields.Fields[oldPosition];
            pickedFields.Fields.RemoveAt(oldPosition);

            pickedFields.Fields.Insert(newPosition, field);

            var param = new ChangeColumnsCommandParams();
            param.Columns = pickedFields;

            if (!command.CanExecute(param))
            {
                pickedFields.IsReordering = false;
                return;
            }
            command.Execute(param);

            var maxColumns = (((FrameworkElement)grid).Tag as int?) ?? 0;
            GenerateColumns(grid, pickedFields, maxColumns);

            if (grid.FrozenColumnCount < 0)
                grid.FrozenColumnCount = 0;

            // Cancelling stops the grid from applying the move again on top of the freshly built
            // columns.
            e.Cancel = true;
        }

        // Column width changed
        private static void Grid_ColumnWidthChanged(object sender, ColumnWidthChangedEventArgs e)
        {
            var grid = sender as RadGridView;
            if (grid == null)
                return;

            var command = (ICommand)grid.GetValue(ColumnsChangedCommandProperty);
            if (command == null)
                return;

            var column = e.Column;
            if (column.DisplayIndex < 0)
                return;

            var pickedFields = (ColumnsDataModel)grid.GetValue(ColumnsProperty);
            // Field info is looked up by display index plus one, matching the 1-based numbering
            // GenerateColumns uses; IsLoading stays raised while the width is written and is
            // lowered before the command runs.
            pickedFields.GetFieldInfo(column.DisplayIndex + 1).IsLoading = true;

            // A width of zero or less is replaced by the widest measured header or cell text, and
            // if that measures 0 the width before the change is kept, e.g. NewWidth 0 and a
            // measured 142.6 store 142.
            double width = Convert.ToInt32(e.NewWidth.DisplayValue);
            if (width <= 0)
            {
                width = CalculateColumnWidth(grid, pickedFields.GetFieldInfo(column.DisplayIndex + 1), column);
                if (width == 0)
                {
                    GridViewLength w = e.OriginalWidth;
                    width = w.DisplayValue;
                }

            }

            pickedFields.GetFieldInfo(column.DisplayIndex + 1).Width = (int)width;
            pickedFields.GetFieldInfo(column.DisplayIndex + 1).IsLoading = false;

            var param = new ChangeColumnsCommandParams();
            param.Columns = pickedFields;

            // If the command refuses, the model keeps the new width but the columns are not
            // rebuilt.
            if (!command.CanExecute(param))
                return;
            command.Execute(param);
            var maxColumns = (((FrameworkElement)grid).Tag as int?) ?? 0;
            GenerateColumns(grid, pickedFields, maxColumns);
        }

        /// <summary>
        /// Rebuilds all columns from the model's fields numbered 1 to GetNumFields, in order,
        /// leaving the grid empty with zero fields, and ends by clearing the IsReordering guard set
        /// in Grid_ColumnReordering.
        /// </summary>
        private static void GenerateColumns(RadGridView grid, ColumnsDataModel datamodel, int maxColumns)
        {
            grid.Columns.Clear();
            int numFields = datamodel.GetNumFields();

            for (int tmp = 1; tmp <= numFields; tmp++)
            {
                // _LastColumnAdded is set just before the final column is created, so only that
                // column hooks Column_Loaded, and only while width setup is still allowed.
                if (tmp == numFields)
                    _LastColumnAdded = true;

                GridViewDataColumn column = DataGridColumnFromDataModel(datamodel.GetFieldInfo(tmp), datamodel.FieldsAfected, grid, maxColumns);
                // Sorting is enabled only in device sections and not for the column whose header
                // equals the language manager's text for Columns_File; every other column stays
                // unsortable as built.
                if (column.Header.ToString() != ElvoTor.Utils.DependencyInjection.ServiceLocator.Current.GetService<ElvoTor.Managers.Languages.Interfaces.ILanguageManager>()[CLIQLanguage.Columns_File])
                {
                    if (IsDevicesTab(datamodel.Collection))
                    {
                        column.IsSortable = true;
                    }
                }

                grid.Columns.Add(column);
                if (_LastColumnAdded && _CanSetupColumnsWidth)
                    column.Loaded += Column_Loaded;
            }
            grid.FrozenColumnCount = 0;
            datamodel.IsReordering = false;
        }

        /// <summary>
        /// Runs the width setup once it has grid loaded, last column added, setup allowed and data
        /// loaded, then unhooks itself and disables setup until a new Columns value or DataLoaded
        /// allows it again.
        /// </summary>
        private static void Column_Loaded(object sender, RoutedEventArgs e)
        {
            if (!_GridLoaded)
                return;

            if (!_LastColumnAdded)
                return;

            if (!_CanSetupColumnsWidth)
                return;

            if (!_DataLoaded)
                return;

            (sender as GridViewDataColumn).Loaded -= Column_Loaded;

            RadGridView grid = ((GridViewColumn)sender).DataControl as RadGridView;

            var value = (ColumnsDataModel)grid.GetValue(ColumnsProperty);
            if (value == null)
                return;

            SetupColumnsWidth(grid, value);

            _CanSetupColumnsWidth = false;
        }

        /// <summary>
        /// True for the key, cylinder and persons lists.
        /// </summary>
        private static bool IsDevicesTab(ColumnsSection section)
        {
            List<ColumnsSection> listDevices = new List<ColumnsSection> { ColumnsSection.KeyList, ColumnsSection.CylinderList, ColumnsSection.PersonsList };
            bool result = listDevices.Contains(section);

            if (result)
                return true;

            return false;
        }
        /// <summary>
        /// For each column with field info, the first call records the column's rendered width as
        /// AutoWidth, then the column takes the field's stored Width in pixels; once AutoWidth is
        /// non-zero, rebuilt columns get Width directly.
        /// </summary>
        private static void SetupColumnsWidth(RadGridView grid, ColumnsDataModel fields)
        {
            int numColumns = grid.Columns.Count;

            for (int tmp = 0; tmp < numColumns; tmp++)
            {
                if (fields.GetFieldInfo(grid.Columns[tmp].DisplayIndex + 1) != null)
                {
                    if (fields.GetFieldInfo(grid.Columns[tmp].DisplayIndex + 1).AutoWidth == 0)
                    {
                        fields.GetFieldInfo(grid.Columns[tmp].DisplayIndex + 1).AutoWidth = grid.Columns[tmp].ActualWidth;
                    }

                    grid.Columns[tmp].Width = new GridViewLength((double)fields.GetFieldInfo(grid.Columns[tmp].DisplayIndex + 1).Width, GridViewLengthUnitType.Pixel);
                }
            }
            
        }

        /// <summary>
        /// Data arriving re-enables width setup and rebuilds the columns, passing 0 as maxColumns
        /// instead of reading the grid's Tag.
        /// </summary>
        private static void Grid_DataLoaded(object sender, EventArgs e)
        {
            _DataLoaded = true;
            _CanSetupColumnsWidth = true;
            var grid = sender as RadGridView;
            if (grid == null)
                return;

            var value = (ColumnsDataModel)grid.GetValue(ColumnsProperty);
            if (value != null)
                GenerateColumns(grid, value, 0);
        }

        /// <summary>
        /// Builds one column from a field description: binding, flags, styles, converter and
        /// template selector; filtering and sorting start off, and GenerateColumns may turn sorting
        /// back on.
        /// </summary>
        private static GridViewDataColumn DataGridColumnFromDataModel(ColumnsInformation model, Dictionary<PropertyInfo, ObservableCollection<string>> lookupFields, RadGridView grid, int maxColumns, int columnIndex = 1)
        {
            GridViewDataColumn dataGridColumn = new GridViewCustomColumn(model.CellEditorHandlerType);

            dataGridColumn.Header = model.Name;

            ColumnsDataModelType bindingType = model.FieldType;
            switch (bindingType)
            {
                case ColumnsDataModelType.Binding:
                    {
                        dataGridColumn.DataMemberBinding = new Binding(model.BindingPath);
                        break;
                    }
                default:
                    break;
            }
            dataGridColumn.IsReorderable = model.IsReorderable;

            dataGridColumn.IsResizable = model.IsResizable;

            dataGridColumn.IsFilterable = false;

            dataGridColumn.IsSortable = false;

            dataGridColumn.IsReadOnly = model.IsReadOnly;

            // Read-only program mode overrides the field's own setting, and binding validation is
            // switched on only for editable columns.
            if (ProgramContext.Current.IsReadOnlyMode)
            {
                dataGridColumn.IsReadOnly = true;
            }
            if (!dataGridColumn.IsReadOnly)
            {
                dataGridColumn.ValidatesOnDataErrors = GridViewValidationMode.Default;
                dataGridColumn.DataMemberBinding.ValidatesOnExceptions = true;
                dataGridColumn.DataMemberBinding.ValidatesOnNotifyDataErrors = true;
                dataGridColumn.DataMemberBinding.ValidatesOnDataErrors = true;
            }
            dataGridColumn.MinWidth = (double)ColumnsMinWidth.MinWidth;

            // A stored pixel width is applied only after SetupColumnsWidth has recorded AutoWidth;
            // before that the grid sizes the column itself.
            if (model.AutoWidth != 0)
                dataGridColumn.Width = new GridViewLength((double)model.Width, GridViewLengthUnitType.Pixel);

            // The field identifier is kept as an int in the column's Tag.
            dataGridColumn.Tag = (int)model.Field;

            // Add styles
            dataGridColumn.HeaderCellStyle = Application.Current.FindResource("ColumnsHeader") as Style;
            dataGridColumn.EditorStyle = new StyleSelectors.EditorStyleSelector().SelectStyle(dataGridColumn, dataGridColumn);
            dataGridColumn.CellStyleSelector = new StyleSelectors.CellStyleSelector(model);
            dataGridColumn.ShowColumnWhenGrouped = false;

            if (model.ValueConverterType != null)
            {
                // Each column gets its own converter instance, which Activator.CreateInstance
                // builds through a public parameterless constructor.
                dataGridColumn.DataMemberBinding.Converter = CreateValueConverter(model.ValueConverterType);
            }
            
            dataGridColumn.CellTemplateSelector = new UIModel.Columns.ColumnTemplateSelector(lookupFields);
            return dataGridColumn;
        }

        private static IValueConverter CreateValueConverter(Type converterType)
        {
            return (IValueConverter)Activator.CreateInstance(converterType);
        }

        /// <summary>
        /// Returns the widest of the header text and each item's shown text, measured in pixels
        /// with the application font file at FontSizeTH, passing 25 as the last argument for the
        /// header and 10 for cells.
        /// </summary>
        private static float CalculateColumnWidth(RadGridView grid, ColumnsInformation model, GridViewColumn column)
        {
            StringMeasurer sm = new StringMeasurer();
            double fontSize = (double)Application.Current.FindResource("FontSizeTH");
            PrivateFontCollection pfc = new System.Drawing.Text.PrivateFontCollection();
            pfc.AddFontFile(PropertiesGlobal.FontFile);
            System.Drawing.Font fnt =
                new System.Drawing.Font(pfc.Families[0], (float)fontSize, System.Drawing.GraphicsUnit.Pixel);

            System.Drawing.Graphics g =
                System.Drawing.Graphics.FromHwnd(
                    ((System.Windows.Interop.HwndSource)PresentationSource.FromVisual(grid)).Handle);
            // Items are read through the grid's default collection view, so its filter and order
            // apply.
            ListCollectionView view = (ListCollectionView)CollectionViewSource.GetDefaultView(grid.ItemsSource);
            float width = sm.MeasureString(g, column.Header.ToString(), fnt, 25);

            IValueConverter valueConverter = null;
            if (model.ValueConverterType != null)
            {
                valueConverter = CreateValueConverter(model.ValueConverterType);
            }
            foreach (var item in view)
            {
                // Case one: the binding path names a property of the item itself, measured through
                // the converter if one is set, otherwise only when the value is a string.
                PropertyInfo pInfo = item.GetType().GetProperty(model.BindingPath);
                if (pInfo != null)
                {
                    var dataItem = pInfo.GetValue(item);
                    if (model.ValueConverterType != null)
                    {
                        string stringFromConverter = (string)valueConverter.Convert(dataItem, typeof(string), null,
                            System.Globalization.CultureInfo.CurrentCulture);
                        float newSize = sm.MeasureString(g, stringFromConverter, fnt, 10);
                        width = Math.Max(width, newSize);
                    }
                    else if (dataItem is string)
                    {
                        string name = (string)dataItem;
                        float newSize = sm.MeasureString(g, name, fnt, 10);
                        width = Math.Max(width, newSize);
                    }
                    continue;
                }

                // No path, maybe reference to parent item
                if (string.IsNullOrEmpty(model.BindingPath))
                {
                    // With an empty path the whole item is measured, but only through a converter;
                    // without one it adds nothing.
                    if (model.ValueConverterType != null)
                    {
                        string stringFromConverter = (string)valueConverter.Convert(item, typeof(string), null,
                            System.Globalization.CultureInfo.CurrentCulture);
                        float newSize = sm.MeasureString(g, stringFromConverter, fnt, 10);
                        width = Math.Max(width, newSize);
                    }

                    continue;
                }

                // look for two levels
                string path = model.BindingPath;
                // Case three: a dotted path such as Owner.Name looks up Owner on the item, then
                // Name on Owner's declared type; nothing is measured when that type is sealed.
                if (path.Contains("."))
                {
                    path = path.Split('.')[0];
                }
                pInfo = item.GetType().GetProperty(path);
                if (pInfo.PropertyType.IsSealed == false)
                {
                    pInfo = pInfo.PropertyType.GetProperty((model.BindingPath.Split('.')[1]));
                    // When Name is declared on the item's own type it is read from the item
                    // directly.
                    if (pInfo.DeclaringType == item.GetType())
                    {
                        var dataItem = pInfo.GetValue(item);
                        if (dataItem is string)
                        {
                            string name = (string)dataItem;
                            float newSize = sm.MeasureString(g, name, fnt, 10);
                            width = Math.Max(width, newSize);
                        }
                    }
                    else
                    {
                        // Otherwise the first item property whose type equals Name's declaring
                        // type supplies the object to read from; its text is measured and the
                        // search stops.
                        var properties = item.GetType().GetProperties();
                        for (int index = 0; index < properties.Length; index++)
                        {
                            if (properties[index].PropertyType == pInfo.DeclaringType)
                            {
                                var pItem = item.GetType().GetProperty((properties[index].Name)).GetValue(item);
                                pItem = pInfo.GetValue(pItem);
                                string name = "";
                                if (model.ValueConverterType != null)
                                {
                                    name = (string)valueConverter.Convert(pItem, typeof(string), null,
                                            System.Globalization.CultureInfo.CurrentCulture);
                                }
                                else if (pItem is string)
                                {
                                    name = (string)pItem;
                                }
                                float newSize = sm.MeasureString(g, name, fnt, 10);
                                width = Math.Max(width, newSize);
                                break;
                            }
                        }
                    }
                }
            }
            return width;
        }

    }
}
