/*
 * Wraps an in-memory DataTable as a forward cursor over query results. Callers move row by row
 * with NextRow and read typed fields through column positions. The positions come from
 * GetFieldIndex and are usually cached by the field indexer classes. Every typed getter goes
 * through one private reader that turns a database null into the type's default value. It also
 * wraps any read or conversion failure in a single exception carrying the type name, row and
 * column.
 */
using System;
using System.Data;
using ElvoTor.Managers.Database.Exceptions;
using ElvoTor.Managers.Database.Interfaces;

namespace ElvoTor.Managers.Database
{
    /// <summary>
    /// The rows returned by a query, held in memory and read one row at a time from the first
    /// </summary>
    public class DatabaseRows : IDatabaseRows
    {
        #region Private fields
        private DataTable _table;
        /// <summary>
        /// Zero-based position into the table's rows. It starts at the first row and only ever
        /// moves forward.
        /// </summary>
        private int _currentRow;
        #endregion

        #region Public constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="table">The rows read</param>
        public DatabaseRows(DataTable table)
        {
            _table = table;
            _currentRow = 0;
        }

        #endregion

        #region Public methods
        public bool HasRows()
        {
            return HasRows(1);
        }

        /// <summary>
        /// Compares against the total row count, not the rows left after the cursor. With 3 rows
        /// and two NextRow calls, HasRows(2) is still true.
        /// </summary>
        public bool HasRows(int numberOfRows)
        {
            return CountRows() >= numberOfRows;
        }

        public int CountRows()
        {
            return _table.Rows.Count;
        }

        public void NextRow()
        {
            // The cursor is not checked against the row count here. Reading after moving past the
            // last row fails in GetValue and surfaces as the conversion exception.
            _currentRow++;
        }

        public void Close()
        {
            _table.Dispose();
        }

        /// <summary>
        /// DataColumnCollection.IndexOf returns -1 for a column the result set does not contain.
        /// Reading with that index later throws, and the error is wrapped.
        /// </summary>
        public int GetFieldIndex(string fieldName)
        {
            return _table.Columns.IndexOf(fieldName);
        }

        public object GetObject(int fieldIndex)
        {
            // The null check in GetValue skips the object type, so GetObject returns DBNull.Value
            // itself rather than null.
            return GetValue<object>(fieldIndex, value => value);
        }

        public int GetInteger(int fieldIndex)
        {
            return GetValue(fieldIndex, Convert.ToInt32);
        }

        public byte GetByte(int fieldIndex)
        {
            return GetValue(fieldIndex, Convert.ToByte);
        }

        public bool GetBoolean(int fieldIndex)
        {
            return GetValue(fieldIndex, Convert.ToBoolean);
        }

        public double GetDouble(int fieldIndex)
        {
            return GetValue(fieldIndex, Convert.ToDouble);
        }

        public DateTime GetDateTime(int fieldIndex)
        {
            return GetValue(fieldIndex, Convert.ToDateTime);
        }

        public string GetString(int fieldIndex)
        {
            return GetValue(fieldIndex, Convert.ToString);
        }

        public byte[] GetBytes(int fieldIndex)
        {
            return GetValue(fieldIndex, value => (byte[])value);
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Reads a field of the current row; a null field gives the type's default value
        /// </summary>
        /// <exception cref="DatabaseManagerErrorDatabaseRowsValueConversionException">The field cannot be read as the type</exception>
        private T GetValue<T>(int fieldIndex, Func<object, T> convert)
        {
            try
            {
                object value = _table.Rows[_currentRow][fieldIndex];

                // Database nulls give default values for typed reads: 0 for numbers, false for
                // bool, DateTime.MinValue for dates, and null for string and byte arrays.
                if (value == DBNull.Value && typeof(T) != typeof(object))
                {
                    return default(T);
                }

                return convert(value);
            }
            catch (Exception ex)
            {
                // Every failure from the row lookup, the column lookup or the conversion is
                // rethrown as the same exception type, with the inner exception kept.
                throw new DatabaseManagerErrorDatabaseRowsValueConversionException(typeof(T).Name, _currentRow, fieldIndex, ex);
            }
        }
        #endregion
    }
}
