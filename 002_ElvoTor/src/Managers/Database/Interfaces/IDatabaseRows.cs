using System;

namespace ElvoTor.Managers.Database.Interfaces
{
    /// <summary>
    /// Definition of the rows returned by a query, read one row at a time
    /// </summary>
    public interface IDatabaseRows
    {
        /// <summary>
        /// Check if there are rows
        /// </summary>
        /// <returns>If there is at least one row</returns>
        bool HasRows();

        /// <summary>
        /// Check if there are at least a number of rows
        /// </summary>
        /// <param name="numberOfRows">The number of rows</param>
        /// <returns>If there are at least that number of rows</returns>
        bool HasRows(int numberOfRows);

        /// <summary>
        /// Count the rows
        /// </summary>
        /// <returns>The number of rows</returns>
        int CountRows();

        /// <summary>
        /// Move to the next row
        /// </summary>
        void NextRow();

        /// <summary>
        /// Close the rows
        /// </summary>
        void Close();

        /// <summary>
        /// Get the index of a field
        /// </summary>
        /// <param name="fieldName">The field name</param>
        /// <returns>The field index, or -1 when there is no such field</returns>
        int GetFieldIndex(string fieldName);

        /// <summary>
        /// Get the value of a field of the current row as it comes from the database
        /// </summary>
        object GetObject(int fieldIndex);

        /// <summary>
        /// Get the value of a field of the current row as an integer
        /// </summary>
        int GetInteger(int fieldIndex);

        /// <summary>
        /// Get the value of a field of the current row as a byte
        /// </summary>
        byte GetByte(int fieldIndex);

        /// <summary>
        /// Get the value of a field of the current row as a boolean
        /// </summary>
        bool GetBoolean(int fieldIndex);

        /// <summary>
        /// Get the value of a field of the current row as a double
        /// </summary>
        double GetDouble(int fieldIndex);

        /// <summary>
        /// Get the value of a field of the current row as a date and time
        /// </summary>
        DateTime GetDateTime(int fieldIndex);

        /// <summary>
        /// Get the value of a field of the current row as a string
        /// </summary>
        string GetString(int fieldIndex);

        /// <summary>
        /// Get the value of a field of the current row as a byte array
        /// </summary>
        byte[] GetBytes(int fieldIndex);
    }
}
