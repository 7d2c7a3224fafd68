using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using WebCore.WebParams;

namespace WebCore.Utils
{
    /// <summary>
    /// Parsing, string and DataTable shortcuts.
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// Zkratka pro int.Parse().
        /// </summary>
        public static int ToInt(this string value)
        {
            // Throws FormatException on non-numeric text and ArgumentNullException on null.
            return int.Parse(value);
        }

        /// <summary>
        /// Zkratka pro bool.Parse().
        /// </summary>
        public static bool ToBool(this string value)
        {
            return bool.Parse(value);
        }

        /// <summary>
        /// Zkratka pro int.Parse().
        /// </summary>
        public static int ToInt(this object value)
        {
            // Type names are "String", so the first branch never matches and ToString is always
            // used; a null value throws.
            return value.GetType().Name.Equals("string") ? ((string)value).ToInt() : value.ToString().ToInt();
        }

        /// <summary>
        /// Vrací příznak zda daný string je null nebo prázdný.
        /// </summary>
        public static bool HasValue(this string value)
        {
            return !string.IsNullOrEmpty(value);
        }

        /// <summary>
        /// Změna typu sloupce v DataTable.
        /// </summary>
        public static void ConvertColumnType(this DataTable dt, string columnName, Type newType)
        {
            // The new column is added under a temporary name so both columns exist while values
            // are copied.
            using (DataColumn dc = new DataColumn(columnName + "_new", newType))
            {
                int columnPosition = dt.Columns[columnName].Ordinal;
                dt.Columns.Add(dc);
                // Inserts the new column at the old position, which moves the old column one place
                // right.
                dc.SetOrdinal(columnPosition); // Bump this column up to desired position

                foreach (DataRow row in dt.Rows)
                {
                    // DBNull cannot be converted by ChangeType, so it is kept as DBNull.
                    row[dc.ColumnName] = row[columnName] == DBNull.Value ? DBNull.Value : Convert.ChangeType(row[columnName], newType);
                }
                dt.Columns.Remove(columnName);
                // The rename is possible only after the old column has been removed.
                dc.ColumnName = columnName;
            }
        }

        /// <summary>
        /// Vrací specifickou hodnotu ze zadaného DataTable.
        /// </summary>
        public static string ScalarValue(this DataTable dt, int row = 0, int col = 0)
        {
            // DBNull gives an empty string; a missing row or column throws.
            return dt.Rows[row][col].ToString();
        }

        /// <summary>
        /// Vrací specifickou hodnotu ze zadaného DataTable s možností definovat jinou hodnotu v případě, že tabulka nemá žádné řádky.
        /// </summary>
        public static T ScalarValue<T>(this DataTable dt, T substituteNull, int row = 0, int col = 0)
        {
            // The substitute is returned only for an empty table; a DBNull cell still goes through
            // Field<T>.
            return dt.Rows.Count == 0 ? substituteNull : dt.Rows[row].Field<T>(col);
        }

        /// <summary>
        /// Vrací všechny řádky jako IEnumerable<DataRow>
        /// </summary>
        public static IEnumerable<DataRow> GetRows(this DataTable dt)
        {
            return dt.Rows.Cast<DataRow>();
        }

        /// <summary>
        /// Vrací DataRow z DataSetu podle definovaného Id.
        /// </summary>
        public static IEnumerable<DataRow> GetRows(this ResponseData outputs, int table_id = 0)
        {
            // Throws when Data is null, as after a failed call or a non-Data response.
            return GetRows(outputs.Data.Tables[table_id]);
        }

        public static IEnumerable<KeyValuePair<A, B>> TableToKeyValuePair<A, B>(this DataTable tbl, string keyColName, string valueColName)
        {
            return tbl.AsEnumerable().Select(x => new KeyValuePair<A, B>(x.Field<A>(keyColName), x.Field<B>(valueColName))).ToList();
        }

        public static IEnumerable<KeyValuePair<A, B>> TableToKeyValuePair<A, B>(this DataTable tbl, int valueColIndex, int keyColIndex = 0)
        {
            // Value index comes first; the key defaults to column 0.
            return TableToKeyValuePair<A, B>(tbl, tbl.Columns[keyColIndex].ColumnName, tbl.Columns[valueColIndex].ColumnName);
        }
    }
}
