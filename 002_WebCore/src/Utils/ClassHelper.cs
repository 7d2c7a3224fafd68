using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Web.Script.Serialization;

namespace WebCore.Utils
{
    /// <summary>
    /// Base for named objects, with XML and JSON output and static collection and table helpers.
    /// </summary>
    public class ClassHelper
    {
        public string Name { get; set; }
        public string Description { get; set; }

        public override string ToString()
        {
            return Name ?? base.ToString();
        }

        /// <summary>
        /// Convert clas to XML
        /// </summary>
        public string ToXml()
        {
            // Uses the runtime type, so derived properties are included.
            return ClassSerializer.Object2Xml(this);
        }

        /// <summary>
        /// Serialize class to JSON
        /// </summary>
        public string ToJSON()
        {
            JavaScriptSerializer js = new JavaScriptSerializer();
            return js.Serialize(this);
        }

        /// <summary>
        /// Convert IEnumerable to String[]
        /// </summary>
        public static string[] ConvertEnumerableToArray(IEnumerable enumerable)
        {
            // A null element throws NullReferenceException in ToString.
            return enumerable.Cast<object>().Select(x => x.ToString()).ToArray();
        }

        /// <summary>
        /// Create new or update selected object in array (List) and return new array
        /// </summary>
        public static T[] ContainerSetItem<T>(IEnumerable<T> container, T obj) where T : ClassHelper, new()
        {
            // Replaces the item that has the same Name, or appends; the result is always a new
            // array and the input is never changed.
            List<T> retval = container == null ? new List<T>() : container.ToList();
            // Names are compared with string.Equals, so an item or obj with a null Name does not throw.
            T match = retval.FirstOrDefault(x => string.Equals(x.Name, obj.Name));
            if (match != null)
            {
                // Only the first match is removed, so existing duplicates beyond the first remain.
                retval.Remove(match);
            }
            retval.Add(obj);
            return retval.ToArray();
        }

        /// <summary>
        /// Convert object to output type
        /// </summary>
        public static T ConvertType<T>(object arg)
        {
            return (T)Convert.ChangeType(arg, typeof(T));
        }

        /// <summary>
        /// Convert string to enum by select type
        /// </summary>
        public static T EnumConvert<T>(string value)
        {
            return (T)Enum.Parse(typeof(T), value);
        }

        /// <summary>
        /// Get item from container by "Name" property
        /// </summary>
        public static T ContainerGetItem<T>(IEnumerable<T> container, string name) where T : ClassHelper, new()
        {
            // Throws InvalidOperationException when no item has this Name; Name comparison is
            // case-sensitive.
            return container.First(x => string.Equals(x.Name, name));
        }

        /// <summary>
        /// Return properties of class, when has 'OrderClassFields' attribute, use this sort by 'OrderIndex' property. If don't exists attribute, put only to end.
        /// </summary>
        /// <param name="showAll">Shows all attributes</param>
        public PropertyInfo[] GetSortedProperties(bool showAll = false)
        {
            // Attributed properties come first by OrderIndex; unattributed ones follow with
            // increasing keys, in their reflection order.
            int prpCount = this.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance).Count();
            return this.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance).Select(x => new
            {
                Property = x,
                Attribute = (OrderClassFields)Attribute.GetCustomAttribute(x, typeof(OrderClassFields))
            }).Where(x => x.Attribute != null ? (!x.Attribute.HideInOutput || showAll) : showAll).OrderBy(x => x.Attribute == null).ThenBy(x => x.Attribute == null ? ++prpCount : x.Attribute.OrderIndex)
                              .Select(x => x.Property).ToArray();
        }

        /// <summary>
        /// Returns the value true in case of change comparator. E.g. when oldValue = 1 and newValue = 2, return true. When oldVal=2 and newVal=2, return false.
        /// </summary>
        public bool HasChanges<T>(T oldValue, T newValue)
        {
            // Uses the default comparer, so T must be comparable; two nulls count as no change.
            return (Comparer<T>.Default.Compare(oldValue, newValue) != 0);
        }

        /// <summary>
        /// Convert DataTable to Dictionary<keys>
        /// </summary>
        /// <typeparam name="A">Typ Key</typeparam>
        /// <typeparam name="B">Typ Value</typeparam>
        /// <param name="tbl">Tabulka s daty</param>
        /// <param name="keyColName">Název sloupce, který je pro klíč</param>
        /// <param name="valueColName">Název sloupce, který je pro hodnotu klíče</param>
        public static Dictionary<A, B> TableToDictionary<A, B>(DataTable tbl, string keyColName, string valueColName)
        {
            // Duplicate keys throw ArgumentException; a DBNull key becomes default for nullable
            // types and throws for value types.
            return tbl.AsEnumerable().ToDictionary(r => r.Field<A>(keyColName),
                                                    r => r.Field<B>(valueColName));
        }

        public static List<KeyValuePair<A, B>> TableToKeyValuePair<A, B>(DataTable tbl, string keyColName, string valueColName)
        {
            return tbl.AsEnumerable().Select(x => new KeyValuePair<A, B>(x.Field<A>(keyColName), x.Field<B>(valueColName))).ToList();
        }

        public static List<KeyValuePair<A, B>> TableToKeyValuePair<A, B>(DataTable tbl, int valueColIndex, int keyColIndex = 0)
        {
            // Note the argument order: value column index comes first, key index defaults to
            // column 0.
            return TableToKeyValuePair<A, B>(tbl, tbl.Columns[keyColIndex].ColumnName, tbl.Columns[valueColIndex].ColumnName);
        }

        public static void WriteConsoleMessage(string message, ConsoleColor fontColor = ConsoleColor.White, ConsoleColor backColor = ConsoleColor.Black)
        {
            Console.ForegroundColor = fontColor;
            Console.BackgroundColor = backColor;
            Console.WriteLine($"{DateTime.Now} {message}");
            Console.ResetColor();
        }

        /// <summary>
        /// Create string from all file names, every file will split by ', ' string.
        /// </summary>
        /// <param name="files">Files names</param>
        public static string CreateStringFromFilesName(string[] files)
        {
            string retval = string.Empty;
            foreach (string item in files)
            {
                retval += System.IO.Path.GetFileName(item) + ", ";
            }
            // Drops the trailing ", "; for two files "a.txt, b.txt" is returned, for none an empty
            // string.
            return retval.Length > 0 ? retval.Remove(retval.Length - 2) : retval;
        }

        /// <summary>
        /// If file already exists in target folder it function return string with " (n)" in tail. When not exists file in target folder it return original name.
        /// File extension are preserved. If the folder doesn't exist they will be considered empty.
        /// Doesn't return absolute path. Only return file name.
        /// </summary>
        /// <param name="file">Source file name. It can by absolute path but return only filename.</param>
        /// <param name="targetFolder">Target folder for search. If folder doesn't exist, sets empty.</param>
        public static string FreeFileName(string file, string targetFolder)
        {
            // The lock object is new on every call, so the lock never excludes concurrent callers.
            object lck = new object();
            string retval = null;
            lock (lck)
            {
                string filename = System.IO.Path.GetFileNameWithoutExtension(file);
                string ext = System.IO.Path.GetExtension(file);
                int cnt = 0;
                if (System.IO.Directory.Exists(targetFolder))
                {
                    // Counts every file whose name starts with the base name and has the same
                    // extension, so "report.txt" and "report_old.txt" give cnt 2 and "report
                    // (2).txt" is returned.
                    cnt = System.IO.Directory.GetFiles(targetFolder).Where(x => System.IO.Path.GetFileName(x).StartsWith(filename) && System.IO.Path.GetExtension(x).Equals(ext)).Count();
                }
                if (cnt == 0)
                {
                    retval = $"{filename}{ext}";
                }
                else
                {
                    // The suffix starts at the match count and goes up until no such file exists.
                    while (System.IO.File.Exists(System.IO.Path.Combine(targetFolder, $"{filename} ({cnt}){ext}"))) { cnt++; }
                    retval = $"{filename} ({cnt}){ext}";
                }
                return retval;
            }
        }
    }
}
