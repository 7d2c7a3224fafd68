/*
 * Unit tests for the WebCore helpers: XML and binary serialization, ClassHelper's container,
 * property-order and file-name utilities, string and DataTable extensions, decimal rounding,
 * reflection calls through AssemblyCaller, LazySingleton, and the AbstractBaseColl collection.
 * None of them needs the database. Some write to the temp folder or the working directory and
 * delete what they create. The assembly attribute below turns off parallel runs for every test
 * class in the assembly. This keeps the database tests that read back the newest row from seeing
 * rows written by another test at the same moment.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using WebCore;
using WebCore.CollectionHelper;
using WebCore.ServerAction;
using WebCore.Utils;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CallScript.Tests
{
    public class ClassSerializerTests
    {
        [Fact]
        public void ActionContentRoundTripsThroughXmlWithoutNamespaces()
        {
            var content = new ActionContent { CommandText = "udp_product", ResponseType = ResponseTypes.Retval };
            content.ActionParams.Add(new ActionParam { Name = "id", Required = true, Description = "True or False" });
            // Object2Xml returns an XML value, RemoveAllNamespaces strips its namespace
            // declarations, and ToString turns it into text.
            string xml = ClassSerializer.RemoveAllNamespaces(ClassSerializer.Object2Xml(content)).ToString();

            Assert.DoesNotContain("xmlns", xml);
            // The replace changes the serialized true to True before the text is read back.
            var back = ClassSerializer.Xml2Object<ActionContent>(xml.Replace(">true<", ">True<"));
            Assert.Equal("udp_product", back.CommandText);
            Assert.Equal(ResponseTypes.Retval, back.ResponseType);
            Assert.True(back.ActionParams.Single().Required);
            Assert.Equal("True or False", back.ActionParams.Single().Description);
        }

        [Fact]
        public void FilesAndClonesRoundTrip()
        {
            // A new GUID folder that does not exist yet, so SerializeXml and SerializeBin are
            // expected to create it.
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            var list = new List<string> { "a", "b" };
            ClassSerializer.SerializeXml(list, Path.Combine(dir, "list.xml"));
            ClassSerializer.SerializeBin(list, Path.Combine(dir, "list.bin"));

            Assert.Equal(list, ClassSerializer.DeserializeXml<List<string>>(Path.Combine(dir, "list.xml")));
            Assert.Equal(list, ClassSerializer.DeserializeBin<List<string>>(Path.Combine(dir, "list.bin")));
            var clone = ClassSerializer.Clone(list);
            Assert.Equal(list, clone);
            // Clone gives an equal list that is a separate instance.
            Assert.NotSame(list, clone);
            // FormatXml returns null for an empty string.
            Assert.Null(ClassSerializer.FormatXml(""));
            Directory.Delete(dir, true);

            // A bare file name with no folder is written relative to the current working
            // directory.
            string bare = Guid.NewGuid() + ".xml";
            ClassSerializer.SerializeXml(list, bare);
            Assert.Equal(list, ClassSerializer.DeserializeXml<List<string>>(bare));
            File.Delete(bare);
        }
    }

    public class ClassHelperTests
    {
        /// <summary>
        /// Last has no OrderClassFields attribute and Hidden is marked HideInOutput, so the default
        /// sorted list holds only First and Second, ordered by OrderIndex.
        /// </summary>
        private class Ordered : ClassHelper
        {
            public int Last { get; set; }
            [OrderClassFields(OrderIndex = 1)]
            public int Second { get; set; }
            [OrderClassFields(OrderIndex = 0)]
            public int First { get; set; }
            [OrderClassFields(OrderIndex = 2, HideInOutput = true)]
            public int Hidden { get; set; }
        }

        [Fact]
        public void ContainerSetItemReplacesByNameInANewArray()
        {
            var items = new[] { new ClassHelper { Name = "a", Description = "1" }, new ClassHelper { Name = "b" } };
            // ContainerSetItem returns a new array: it drops the item with the same Name and
            // appends the new one at the end, so [a, b] becomes [b, a]. The input array keeps its
            // old item with Description 1.
            var result = ClassHelper.ContainerSetItem(items, new ClassHelper { Name = "a", Description = "2" });

            Assert.Equal(new[] { "b", "a" }, result.Select(x => x.Name));
            Assert.Equal("2", ClassHelper.ContainerGetItem(result, "a").Description);
            Assert.Equal("1", items[0].Description);
            // Looking up a name that is not there throws InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => ClassHelper.ContainerGetItem(result, "c"));
        }

        [Fact]
        public void SortedPropertiesFollowTheAttributeAndHideHidden()
        {
            var names = new Ordered().GetSortedProperties().Select(x => x.Name).ToArray();
            Assert.Equal(new[] { "First", "Second" }, names);
            // Passing true includes hidden properties, and Hidden then sits at index 2, after
            // First and Second.
            Assert.Equal("Hidden", new Ordered().GetSortedProperties(true)[2].Name);
        }

        [Fact]
        public void FileNamesGetACountWhenTaken()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            // Only the file name part of the first argument is used. While the folder does not
            // hold that name, it comes back unchanged, even if the folder does not exist.
            Assert.Equal("report.txt", ClassHelper.FreeFileName("/x/report.txt", dir));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "report.txt"), "");
            Assert.Equal("report (1).txt", ClassHelper.FreeFileName("/x/report.txt", dir));
            File.WriteAllText(Path.Combine(dir, "report (2).txt"), "");
            // With report.txt and report (2).txt present, the test expects report (3).txt, not the
            // free report (1).txt.
            Assert.Equal("report (3).txt", ClassHelper.FreeFileName("/x/report.txt", dir));
            // Drops folder parts and joins the names with a comma and a space.
            Assert.Equal("a.txt, b.txt", ClassHelper.CreateStringFromFilesName(new[] { "/x/a.txt", "b.txt" }));
            Directory.Delete(dir, true);
        }

        [Fact]
        public void TablesBecomeDictionariesAndPairs()
        {
            var table = new DataTable();
            table.Columns.Add("id", typeof(int));
            table.Columns.Add("name", typeof(string));
            table.Rows.Add(1, "one");
            table.Rows.Add(2, "two");

            // The dictionary takes its key and value columns by name. The pair form takes the
            // value column by position, and both its static and extension forms keep table row
            // order.
            Assert.Equal("two", ClassHelper.TableToDictionary<int, string>(table, "id", "name")[2]);
            Assert.Equal(new KeyValuePair<int, string>(1, "one"), ClassHelper.TableToKeyValuePair<int, string>(table, 1)[0]);
            Assert.Equal(new KeyValuePair<int, string>(2, "two"), table.TableToKeyValuePair<int, string>(1).Last());
            Assert.True(new ClassHelper().HasChanges(1, 2));
            Assert.False(new ClassHelper().HasChanges("a", "a"));
            // The JSON lists both properties, writing the unset Description as null.
            Assert.Equal("{\"Name\":\"x\",\"Description\":null}", new ClassHelper { Name = "x" }.ToJSON());
        }
    }

    public class ExtensionsTests
    {
        [Fact]
        public void ParsesTextAndObjects()
        {
            Assert.Equal(42, "42".ToInt());
            Assert.Equal(42, ((object)42).ToInt());
            Assert.True("True".ToBool());
            // ToInt on text throws FormatException for non-numeric input instead of returning a
            // default.
            Assert.Throws<FormatException>(() => "4x".ToInt());
            Assert.False("".HasValue());
            Assert.False(((string)null).HasValue());
        }

        [Fact]
        public void ReadsAndConvertsTableValues()
        {
            var table = new DataTable();
            table.Columns.Add("a", typeof(string));
            table.Columns.Add("b", typeof(string));
            table.Rows.Add("x", "7");
            table.Rows.Add("y", null);

            Assert.Equal(7, table.ScalarValue(0, 1).ToInt());
            // ConvertColumnType replaces b with an int column at the same ordinal, converting "7"
            // to 7 and keeping the null as DBNull.
            table.ConvertColumnType("b", typeof(int));
            Assert.Equal(typeof(int), table.Columns["b"].DataType);
            Assert.Equal(1, table.Columns["b"].Ordinal);
            // The arguments are the default, the row and the column. Row 0, column 1 gives 7, and
            // after the rows are cleared the default -1 comes back.
            Assert.Equal(7, table.ScalarValue<int>(-1, 0, 1));
            Assert.True(table.Rows[1].IsNull("b"));
            table.Rows.Clear();
            Assert.Equal(-1, table.ScalarValue<int>(-1, 0, 1));
            // GetRows on a table with no rows gives an empty sequence, not null.
            Assert.Empty(table.GetRows());
        }
    }

    public class RoundingTests
    {
        [Fact]
        public void RoundsUpAndDownToPlaces()
        {
            // Up rounds toward positive infinity, so -1.239 becomes -1.23, not -1.24, and Down
            // rounds toward negative infinity. Negative places round left of the point: 1201 goes
            // up to 1300 at the hundreds.
            Assert.Equal(1.24m, Rounding.Up(1.231m, 2));
            Assert.Equal(-1.23m, Rounding.Up(-1.239m, 2));
            Assert.Equal(1.23m, Rounding.Down(1.239m, 2));
            Assert.Equal(1300m, Rounding.Up(1201m, -2));
            Assert.Equal(1200m, Rounding.Down(1299m, -2));
        }
    }

    public class AssemblyCallerTests
    {
        /// <summary>
        /// Path of the WebCore file that is already loaded, so the reflection calls below load a
        /// real assembly.
        /// </summary>
        private static readonly string WebCorePath = typeof(Rounding).Assembly.Location;

        [Fact]
        public void CallsStaticAndInstanceMethods()
        {
            // Call loads the assembly from its path, finds the type by full name and invokes the
            // static method with the trailing arguments.
            Assert.Equal(1.24m, AssemblyCaller.Call(WebCorePath, "WebCore.Utils.Rounding", "Up", 1.231m, 2));
            // For an instance method the caller supplies the object itself. A new ClassHelper has
            // both properties null.
            var caller = new AssemblyCaller(WebCorePath, "WebCore.Utils.ClassHelper", "ToJSON");
            Assert.Equal("{\"Name\":null,\"Description\":null}", caller.ExecMethod());
        }

        [Fact]
        public void MissingPartsThrow()
        {
            // Each missing part throws its own exception from the constructor: the file, the type
            // and then the method.
            Assert.Throws<FileNotFoundException>(() => new AssemblyCaller("/nowhere.dll", "X", "Y"));
            Assert.Throws<TypeLoadException>(() => new AssemblyCaller(WebCorePath, "WebCore.Nothing", "Y"));
            Assert.Throws<MissingMethodException>(() => new AssemblyCaller(WebCorePath, "WebCore.Utils.ClassHelper", "Nothing"));
        }
    }

    public class LazySingletonTests
    {
        /// <summary>
        /// The constructor is private, so LazySingleton must create the single instance itself.
        /// </summary>
        private class Single : LazySingleton<Single>
        {
            private Single() { }
        }

        [Fact]
        public void GivesOneInstanceThroughAPrivateConstructor()
        {
            Assert.NotNull(Single.Instance);
            Assert.Same(Single.Instance, Single.Instance);
        }
    }

    public class AbstractBaseCollTests
    {
        private class Item : ICommonClass
        {
            public int Id { get; set; }
            public string Name { get; set; }
        }

        private class Items : AbstractBaseColl<Item>
        {
            /// <summary>
            /// LoadData does nothing, so each collection starts empty and holds only what the test
            /// adds.
            /// </summary>
            protected override void LoadData() { }
        }

        [Fact]
        public void AddReplacesTheItemOfTheSameIdOrName()
        {
            var items = new Items();
            items.Add(new Item { Id = 1, Name = "a" });
            items.Add(new Item { Id = 2, Name = "b" });
            // A repeated Id 1 removes item a and appends the new one, leaving b and then c.
            items.Add(new Item { Id = 1, Name = "c" });

            Assert.Equal(new[] { "b", "c" }, items.List.Select(x => x.Name));
            // An item with no Id but the name c replaces c by name, so the ids become 2 and 0.
            items.Add(new Item { Name = "c" });
            Assert.Equal(new[] { 2, 0 }, items.List.Select(x => x.Id));
            // The array overload is expected to append without replacing, so Id 2 appears twice
            // and Count is 3.
            items.Add(new[] { new Item { Id = 2, Name = "b" } });
            Assert.Equal(3, items.Count);
        }

        [Fact]
        public void LooksUpByIdNameAndIndex()
        {
            var items = new Items();
            items.Add(new Item { Id = 1, Name = "a" });

            Assert.Equal(1, items["a"].Id);
            Assert.Null(items["x"]);
            // An empty collection answers a missing name with a non-null item, unlike the filled
            // collection above.
            Assert.NotNull(new Items()["x"]);
            // The int indexer looks up by Id, not by position. An unknown Id such as 9 throws,
            // while GetItemByIndex goes by position.
            Assert.Equal("a", items[1].Name);
            Assert.Throws<InvalidOperationException>(() => items[9]);
            Assert.Equal("a", items.GetItemByIndex(0).Name);
        }

        [Fact]
        public void MovesSwapsAndRemovesTheItemsThemselves()
        {
            var items = new Items();
            var a = new Item { Id = 1, Name = "a" };
            items.Add(new[] { a, new Item { Id = 2, Name = "b" }, new Item { Id = 3, Name = "c" } });

            // Move places the given item at position 2, and Swap exchanges positions 0 and 1.
            items.Move(a, 2);
            Assert.Equal(new[] { "b", "c", "a" }, items.List.Select(x => x.Name));
            items.Swap(0, 1);
            Assert.Equal(new[] { "c", "b", "a" }, items.List.Select(x => x.Name));
            // Remove with an int removes by Id (b), with a string by Name (a), and RemoveByIndex
            // by position (c), leaving the collection empty.
            items.Remove(2);
            items.Remove("a");
            items.RemoveByIndex(0);
            Assert.Equal(0, items.Count);
        }
    }
}
