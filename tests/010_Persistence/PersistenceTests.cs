/*
 * Checks the persistence layer's round trips: object graphs, single values, colours and vectors
 * are written to a DictionaryStore or ArchiveStore and read back. Node is the test object type.
 * Its Read writes fields and references through LoadSaveManager, and Push reads them back under
 * the same keys, so shared and cyclic references must come back as the same instances. A static
 * constructor registers two creators for Node's type name before any test runs, which lets the
 * version tests tell from MadeBy which creator built an object. Each file-based test uses its own
 * temporary path and deletes it in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Numerics;
using Persistence;
using Xunit;
using UniqueId = Core.UniqueId;
using Vector2 = Core.Vector2;
using Vector3 = Core.Vector3;
using Quaternion = Core.Quaternion;

namespace Tests.Persistence
{
    // A loadable/saveable object: IReplicaReader.Read saves, IReplicaWriter.Push loads.
    sealed class Node : IReplicaWriter, IReplicaReader
    {
        /// <summary>
        /// Creators for versions 1.0 and 1.2. Each stamps MadeBy, so a loaded object shows which
        /// creator built it.
        /// </summary>
        internal static readonly SessionFactory V10 = () => new Node { MadeBy = "1.0" };
        internal static readonly SessionFactory V12 = () => new Node { MadeBy = "1.2" };

        public UniqueId Id { get; } = new UniqueId();
        /// <summary>
        /// The tests use Label as the type name the object is saved under, which must match a
        /// registered creator, and Metadata as the saved version, 1.2 by default.
        /// </summary>
        public string Label { get; set; } = "Tests.Node";
        public ByteRange Metadata { get; set; } = new ByteRange(1, 2);
        public string MadeBy, Name = "";
        public double Gain;
        public Node Partner;
        public List<Node> Children = new List<Node>();
        public Dictionary<string, Node> ByName = new Dictionary<string, Node>();

        /// <summary>
        /// Every key is pos plus a field name, so Push must use the same names. Referenced Nodes
        /// are handed to LoadSaveManager rather than written as plain values, which is how the
        /// tests expect shared and cyclic references to survive.
        /// </summary>
        public void Read(ValueCodecBase codec, StorageKey pos, SaveContext context)
        {
            codec.WriteValue(pos + "Name", Name);
            codec.WriteValue(pos + "Gain", Gain);
            LoadSaveManager.SaveObject(Partner, codec, pos + "Partner", context);
            LoadSaveManager.SaveCollection(Children, codec, pos + "Children", context);
            LoadSaveManager.SaveDictionary(ByName, codec, pos + "ByName", context);
        }

        /// <summary>
        /// A missing Name or Gain falls back to "" or 0. Children is passed in to be filled, while
        /// ByName is replaced by the dictionary that is loaded.
        /// </summary>
        public void Push(ValueCodecBase codec, StorageKey pos, ValueStore store)
        {
            codec.ExchangePrimitive(pos + "Name", out Name, "");
            codec.ExchangePrimitive(pos + "Gain", out Gain, 0d);
            Partner = (Node)LoadSaveManager.LoadDictionary(codec, pos + "Partner", store);
            LoadSaveManager.LoadCollection(Children, codec, pos + "Children", store);
            ByName = LoadSaveManager.LoadDictionary<Node>(codec, pos + "ByName", store);
        }
    }

    /// <summary>
    /// A custom value type stored as the eight bytes of its double. LoadBytes builds a new Level
    /// from those bytes instead of changing the current one, and ToText gives the fixed name
    /// Tests.Level.
    /// </summary>
    struct Level : ISerializableValue
    {
        public double Db;
        public byte[] ToBytes() { return BitConverter.GetBytes(Db); }
        public ISerializableValue LoadBytes(byte[] bytes) { return new Level { Db = BitConverter.ToDouble(bytes, 0) }; }
        public string ToText() { return "Tests.Level"; }
    }

    public class PersistenceTests
    {
        static readonly StorageKey Root = new StorageKey("Project");

        /// <summary>
        /// Both creators share the name Tests.Node under major 1, with minors 0 and 2. The static
        /// constructor runs once, before the class's first instance is created, so the registration
        /// precedes every test.
        /// </summary>
        static PersistenceTests()
        {
            LoadSaveManager.RegisterCreator("Tests.Node", new ByteRange(1, 0), Node.V10);
            LoadSaveManager.RegisterCreator("Tests.Node", new ByteRange(1, 2), Node.V12);
        }

        // root -> [a, b]; a <-> b partners (a cycle); root.ByName shares a and b; root.Partner is null.
        static Node Graph()
        {
            Node a = new Node { Name = "Left", Gain = -3 }, b = new Node { Name = "Right", Gain = 1.5 };
            a.Partner = b;
            b.Partner = a;
            Node root = new Node { Name = "Hall" };
            root.Children.Add(a);
            root.Children.Add(b);
            root.ByName["L"] = a;
            root.ByName["R"] = b;
            return root;
        }

        /// <summary>
        /// Checks identity, not just equal values: Assert.Same proves that the cycle and the
        /// dictionary entries point at the same loaded objects as Children.
        /// </summary>
        static void CheckGraph(Node root)
        {
            Assert.Equal("Hall", root.Name);
            Assert.Null(root.Partner);
            Assert.Equal(2, root.Children.Count);
            Node a = root.Children[0], b = root.Children[1];
            Assert.Equal(new object[] { "Left", -3d, "Right", 1.5 }, new object[] { a.Name, a.Gain, b.Name, b.Gain });
            Assert.Same(b, a.Partner);
            Assert.Same(a, b.Partner);
            Assert.Same(a, root.ByName["L"]);
            Assert.Same(b, root.ByName["R"]);
        }

        /// <summary>
        /// Each call gives a fresh name (the Guid's N form has no dashes), so tests never share
        /// files. The file itself exists only once the code under test writes it.
        /// </summary>
        static string TempFile()
        {
            return Path.Combine(Path.GetTempPath(), "persist010-" + Guid.NewGuid().ToString("N"));
        }

        [Theory]
        [InlineData("memory")]
        [InlineData("bytes")]
        [InlineData("file")]
        [InlineData("gzip")]
        public void ObjectGraphRoundTripsThroughDictionaryStore(string via)
        {
            // The graph is saved once into memory. Depending on via, it is then read from that
            // same store, from a byte copy, or from a file written plain or gzipped.
            DictionaryStore store = new DictionaryStore();
            LoadSaveManager.SaveObject(Graph(), store, Root, new SaveContext());

            DictionaryStore loaded = store;
            string path = TempFile();
            try
            {
                if (via == "bytes")
                {
                    loaded = new DictionaryStore();
                    // The same flag goes to SerializeToBytes and LoadFromBytes, so both sides use
                    // the same format.
                    loaded.LoadFromBytes(store.SerializeToBytes(true), true);
                }
                else if (via != "memory")
                {
                    store.SaveToFile(path, via == "gzip");
                    loaded = new DictionaryStore();
                    // Only the gzip case passes true; the file case writes and reads plain.
                    loaded.LoadFromFile(path, via == "gzip");
                }
            }
            finally
            {
                // File.Delete does not throw when the file does not exist, so this cleanup also
                // works for the memory and bytes cases, which never write path.
                File.Delete(path);
            }

            // HasEntry must report the root key before the graph is rebuilt into a fresh
            // ValueStore.
            Assert.True(LoadSaveManager.HasEntry(loaded, Root));
            CheckGraph((Node)LoadSaveManager.LoadDictionary(loaded, Root, new ValueStore()));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ArchiveStoreRoundTripsValuesAndObjects(bool compress)
        {
            string path = TempFile();
            try
            {
                // The archive is written in Referenced mode and read back in Inline mode with the
                // same compress flag. Flush is called before the second ArchiveStore opens the
                // file.
                ArchiveStore output = new ArchiveStore(path, ArchiveStore.StorageMode.Referenced, compress);
                StorageKey k = new StorageKey("Values");
                // Covers primitives with non-ASCII text, a decimal, a Complex, arrays, a list
                // passed as ICollection<int>, a null array, and the custom Level type through the
                // Serializable2 calls.
                output.WriteValue(k + "Int", 42);
                output.WriteValue(k + "Text", "Bühne");
                output.WriteValue(k + "Char", 'ä');
                output.WriteValue(k + "Dec", 1.25m);
                output.WriteValue(k + "Cx", new Complex(1, -2));
                output.WriteValue(k + "Doubles", new[] { 0.5, -1.0 });
                output.WriteValue(k + "Names", new[] { "a", "bc" });
                output.WriteValue(k + "Chars", new[] { 'x', 'ß' });
                output.WriteValue(k + "List", (ICollection<int>)new List<int> { 3, 4, 5 });
                output.WriteValue(k + "Nothing", (double[])null);
                output.WriteSerializable2(k + "Level", new Level { Db = -6 });
                output.WriteSerializable2(k + "Levels", new[] { new Level { Db = 1 }, new Level { Db = 2 } });
                LoadSaveManager.SaveObject(Graph(), output, Root, new SaveContext());
                output.Flush();

                ArchiveStore input = new ArchiveStore(path, ArchiveStore.StorageMode.Inline, compress);
                input.ExchangePrimitive(k + "Int", out int i, 0);
                // Missing has never been written, so the default of 7 comes back.
                input.ExchangePrimitive(k + "Missing", out int missing, 7);
                input.ExchangePrimitive(k + "Text", out string text, "");
                input.ExchangePrimitive(k + "Char", out char c, ' ');
                input.ExchangePrimitive(k + "Dec", out decimal dec, 0m);
                input.ExchangePrimitive(k + "Cx", out Complex cx, Complex.Zero);
                input.ExchangePrimitive(k + "Doubles", out double[] doubles, null);
                input.ExchangePrimitive(k + "Names", out string[] names, null);
                input.ExchangePrimitive(k + "Chars", out char[] chars, null);
                List<int> list = new List<int>();
                // This overload fills the given list; the assertion below reads 3, 4, 5 from that
                // same list.
                input.ExchangePrimitive(k + "List", list, new int[0]);
                // A saved null reads back as null, not as the default array of one element.
                input.ExchangePrimitive(k + "Nothing", out double[] nothing, new double[1]);
                input.ExchangeSerializable2(k + "Level", out Level level, default(Level));
                input.ExchangeSerializable2(k + "Levels", out Level[] levels, null);

                Assert.Equal(new object[] { 42, 7, "Bühne", 'ä', 1.25m, new Complex(1, -2) }, new object[] { i, missing, text, c, dec, cx });
                Assert.Equal(new[] { 0.5, -1.0 }, doubles);
                Assert.Equal(new[] { "a", "bc" }, names);
                Assert.Equal(new[] { 'x', 'ß' }, chars);
                Assert.Equal(new[] { 3, 4, 5 }, list);
                Assert.Null(nothing);
                Assert.Equal(-6, level.Db);
                Assert.Equal(new[] { 1d, 2d }, new[] { levels[0].Db, levels[1].Db });
                Node root = (Node)LoadSaveManager.LoadDictionary(input, Root, new ValueStore());
                CheckGraph(root);
                // No Metadata was set, so the saved default version 1.2 selects the V12 creator.
                Assert.Equal("1.2", root.MadeBy);
                input.Close();

                // Eight bytes that are not a valid archive must make the constructor throw
                // InvalidDataException. The exclusive open afterwards shows that nothing still
                // holds the file open.
                File.WriteAllBytes(path, BitConverter.GetBytes(100L));
                Assert.Throws<InvalidDataException>(() => new ArchiveStore(path, ArchiveStore.StorageMode.Inline, compress));
                File.Open(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Close();
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void ColoursAndVectorsRoundTripThroughTheirHelpers()
        {
            DictionaryStore store = new DictionaryStore();
            StorageKey k = new StorageKey("Speaker");
            // Alpha 200 must be kept, and Color.Empty must come back empty rather than as a colour
            // with ARGB 0.
            ColorStorage.SaveColor(store, k + "Fill", Color.FromArgb(200, 10, 20, 30));
            ColorStorage.SaveColor(store, k + "Edge", Color.Empty);
            VectorSerializer.WriteVector3(store, k + "Pos", new Vector3(1, 2, 3));
            VectorSerializer.WriteVector2Array(store, k + "Outline", new[] { new Vector2(0, 1), new Vector2(2, 3) });
            // The quaternion is built from real part 0.5 and imaginary vector (0, 1, 0), and those
            // four numbers are checked after loading.
            VectorSerializer.WriteQuaternion(store, k + "Turn", new Quaternion(0.5, new Vector3(0, 1, 0)));
            VectorSerializer.WriteQuaternionList(store, k + "Path", new List<Vector3> { new Vector3(4, 5, 6) });

            DictionaryStore loaded = new DictionaryStore();
            loaded.LoadFromBytes(store.SerializeToBytes(false), false);
            ColorStorage.LoadColor(loaded, k + "Fill", out Color fill);
            ColorStorage.LoadColor(loaded, k + "Edge", out Color edge);
            VectorSerializer.ReadVector3(loaded, k + "Pos", out Vector3 pos);
            VectorSerializer.ReadVector2Array(loaded, k + "Outline", out Vector2[] outline);
            VectorSerializer.ReadQuaternion(loaded, k + "Turn", out Quaternion turn);
            // The target list starts with two entries and ends holding only the saved one, so
            // ReadQuaternionList replaces the list's contents instead of appending to them.
            List<Vector3> path = new List<Vector3> { new Vector3(9, 9, 9), new Vector3(8, 8, 8) };
            VectorSerializer.ReadQuaternionList(loaded, k + "Path", path);
            // A key that was never written yields an empty array, not null.
            VectorSerializer.ReadVector3Array(loaded, k + "Absent", out Vector3[] absent);

            // Colours are compared through ToArgb because Color equality also compares a colour's
            // name and kind, not only its channels.
            Assert.Equal(Color.FromArgb(200, 10, 20, 30).ToArgb(), fill.ToArgb());
            Assert.False(fill.IsEmpty);
            Assert.True(edge.IsEmpty);
            Assert.Equal(new[] { 1d, 2d, 3d }, new[] { pos.X, pos.Y, pos.Z });
            Assert.Equal(new[] { 0d, 1d, 2d, 3d }, new[] { outline[0].X, outline[0].Y, outline[1].X, outline[1].Y });
            Assert.Equal(new[] { 0.5, 0d, 1d, 0d }, new[] { turn.Real, turn.Imaginary.X, turn.Imaginary.Y, turn.Imaginary.Z });
            Assert.Single(path);
            Assert.Equal(6, path[0].Z);
            Assert.Empty(absent);
        }

        [Fact]
        public void UnknownTypeNameGivesItsError()
        {
            DictionaryStore store = new DictionaryStore();
            // Loading fails because the label written as the type name has no registered creator,
            // and the error message quotes that label. Loading a key that was never saved fails
            // with a different message.
            LoadSaveManager.SaveObject(new Node { Label = "Tests.Unregistered" }, store, Root, new SaveContext());

            Exception e = Assert.Throws<Exception>(() => LoadSaveManager.LoadDictionary(store, Root, new ValueStore()));
            Assert.Contains("\"Tests.Unregistered\" has not been registered", e.Message);
            Assert.Contains("does not contain an entry", Assert.Throws<Exception>(
                () => LoadSaveManager.LoadDictionary(store, new StorageKey("Elsewhere"), new ValueStore())).Message);
        }

        [Fact]
        public void NullItemKeepsTheItemsAfterItInTheCollection()
        {
            DictionaryStore store = new DictionaryStore();
            Node root = new Node { Name = "Hall" };
            // The null first child is saved and loaded as null, and the second child keeps index
            // 1.
            root.Children.Add(null);
            root.Children.Add(new Node { Name = "Right" });
            LoadSaveManager.SaveObject(root, store, Root, new SaveContext());

            Node loaded = (Node)LoadSaveManager.LoadDictionary(store, Root, new ValueStore());
            Assert.Equal(2, loaded.Children.Count);
            Assert.Null(loaded.Children[0]);
            Assert.Equal("Right", loaded.Children[1].Name);
        }

        // The tracked archive keeps each object's version: an exact minor wins, else the latest minor of the same
        // major; a major with no creator is an error.
        [Theory]
        [InlineData(1, 0, "1.0")]
        [InlineData(1, 2, "1.2")]
        [InlineData(1, 7, "1.2")]
        [InlineData(2, 0, null)]
        public void VersionChoosesItsCreatorOrGivesItsError(int major, int minor, string madeBy)
        {
            string path = TempFile();
            try
            {
                ArchiveStore output = new ArchiveStore(path, ArchiveStore.StorageMode.Referenced, false);
                // Metadata sets the version recorded for the object. For 1.7 the registered minors
                // are 0 and 2, so V12 builds it and MadeBy reads 1.2. For 2.0 no creator exists,
                // and the message names major 2.
                LoadSaveManager.SaveObject(new Node { Metadata = new ByteRange(major, minor) }, output, Root, new SaveContext());
                output.Flush();
                ArchiveStore input = new ArchiveStore(path, ArchiveStore.StorageMode.Inline, false);

                if (madeBy == null)
                {
                    Exception e = Assert.Throws<Exception>(() => LoadSaveManager.LoadDictionary(input, Root, new ValueStore()));
                    Assert.Contains("does not match the requested major version 2", e.Message);
                }
                else
                {
                    Assert.Equal(madeBy, ((Node)LoadSaveManager.LoadDictionary(input, Root, new ValueStore())).MadeBy);
                }
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void KeysAndSaveContextKeepTheirRules()
        {
            // '#' inside a name is escaped, so the composite key parses back to the same path.
            DictionaryStore store = new DictionaryStore();
            // Both parts contain '#', and the reading key is built again from the same parts
            // rather than reused, so the lookup succeeds only if the escaped form parses back to
            // the same path.
            StorageKey odd = new StorageKey("Zone#1") + "Gain#dB";
            store.WriteValue(odd, 2.5);
            DictionaryStore loaded = new DictionaryStore();
            loaded.LoadFromBytes(store.SerializeToBytes(true), true);
            loaded.ExchangePrimitive(new StorageKey("Zone#1") + "Gain#dB", out double gain, 0d);
            Assert.Equal(2.5, gain);

            // Two different objects under one key within one save is an error; the same object again is a reference.
            SaveContext context = new SaveContext();
            Node first = new Node();
            // One context spans all three calls: saving first twice is accepted, while a different
            // Node under Root in that same context throws.
            LoadSaveManager.SaveObject(first, store, Root, context);
            LoadSaveManager.SaveObject(first, store, Root, context);
            Exception e = Assert.Throws<Exception>(() => LoadSaveManager.SaveObject(new Node(), store, Root, context));
            Assert.Contains("Another object has already been saved", e.Message);
        }
    }
}
