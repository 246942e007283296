/*
 * Holds a report's title, subtitle, column headers and rows of cell text. One constructor builds
 * the table by reflection over a list of objects. The other takes headers and rows already
 * prepared, as the lockchart needs.
 */
namespace ElvoTor.Managers.Reports.DataModel
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;

    /// <summary>
    /// The content of a report: a title, the line naming what it is about, and a table whose
    /// columns are the plain values (text, numbers, dates, states) of its rows, or the properties
    /// named, in that order.
    /// </summary>
    public class ReportTable
    {
        #region Constructor
        public ReportTable(string title, string subtitle, IEnumerable items, params string[] columnNames)
        {
            Title = title;
            Subtitle = subtitle ?? "";
            Headers = new List<string>();
            Rows = new List<List<string>>();

            // A null item list gives an empty table with no headers and no rows, and null entries
            // are skipped.
            List<object> rows = items == null ? new List<object>() : items.Cast<object>().Where(i => i != null).ToList();
            if (rows.Count == 0)
                return;

            // Columns come only from the first non-null item's runtime type. Only public,
            // readable, non-indexed properties of plain type qualify.
            List<PropertyInfo> columns = rows[0].GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead && p.GetIndexParameters().Length == 0 && IsPlain(p.PropertyType))
                .ToList();
            if (columnNames.Length > 0)
                columns = columnNames.Select(n => columns.FirstOrDefault(c => c.Name == n)).Where(c => c != null).ToList();

            Headers.AddRange(columns.Select(c => c.Name));
            foreach (object row in rows)
            {
                // An item that does not derive from the property's declaring type, as in a mixed
                // list, gets an empty cell instead of a failing GetValue.
                Rows.Add(columns.Select(c => Text(c.DeclaringType.IsInstanceOfType(row) ? c.GetValue(row, null) : null)).ToList());
            }
        }

        public ReportTable(string title, string subtitle, List<string> headers, List<List<string>> rows)
        {
            Title = title;
            Subtitle = subtitle ?? "";
            // The lists are stored as passed, not copied, so later changes made by the caller show
            // up in the table.
            Headers = headers;
            Rows = rows;
        }
        #endregion

        #region Public Properties
        public string Title { get; private set; }

        public string Subtitle { get; private set; }

        public List<string> Headers { get; private set; }

        public List<List<string>> Rows { get; private set; }
        #endregion

        #region Private Methods
        private static bool IsPlain(Type type)
        {
            // Unwraps nullable types, so an int? property counts as int and becomes a column like
            // its plain form.
            type = Nullable.GetUnderlyingType(type) ?? type;
            return type == typeof(string) || type.IsPrimitive || type.IsEnum || type == typeof(DateTime) || type == typeof(decimal);
        }

        private static string Text(object value)
        {
            if (value == null)
                return "";

            if (value is DateTime)
                return (DateTime)value == DateTime.MinValue ? "" : ((DateTime)value).ToString("g");

            return value.ToString();
        }
        #endregion
    }
}
