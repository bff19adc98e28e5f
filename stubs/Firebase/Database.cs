// Stand-in for the Firebase SDK's realtime database (Firebase.Database): one JSON tree kept in
// database.json in the server folder, read again when that file changed on disk (another device
// or a test wrote it). Writes are done at once and their tasks are complete; a ValueChanged
// listener gets its value on the frame loop when it subscribes and again whenever the value at or
// below its path changes. Values read as the SDK gives them: string, long, double, bool, or a
// Dictionary<string, object> for a node.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Firebase.Database
{
    public class FirebaseDatabase
    {
        static readonly FirebaseDatabase instance = new FirebaseDatabase();

        public static FirebaseDatabase DefaultInstance { get { return instance; } }
        public DatabaseReference RootReference { get { return new DatabaseReference(""); } }
    }

    public class Query
    {
        internal readonly string path;

        internal Query(string path) { this.path = path; }

        public Task<DataSnapshot> GetValueAsync() { return Task.FromResult(new DataSnapshot(path, Store.Get(path)?.DeepClone())); }

        public event EventHandler<ValueChangedEventArgs> ValueChanged
        {
            add { Store.Listen(this, value); }
            remove { Store.Unlisten(this, value); }
        }
    }

    public sealed class DatabaseReference : Query
    {
        internal DatabaseReference(string path) : base(path) { }

        public string Key { get { return Store.Key(path); } }
        public DatabaseReference Child(string pathString) { return new DatabaseReference(Store.Join(path, pathString)); }
        public DatabaseReference Push() { return Child(Store.PushKey()); }

        public Task SetValueAsync(object value)
        {
            try { Store.Set(path, Store.FromObject(value)); }
            catch (Exception e) { return Task.FromException(e); }
            return Task.CompletedTask;
        }

        /// <summary>
        /// The transaction function runs once here, on the value stored now, and its result is
        /// written without any check. The SDK may run it more than once, first on a locally cached
        /// value that can be null, and runs it again when the stored value changed meanwhile.
        /// </summary>
        public Task<DataSnapshot> RunTransaction(Func<MutableData, TransactionResult> transaction)
        {
            try
            {
                var box = new JObject();
                JToken current = Store.Get(path);
                if (current != null) box["value"] = current.DeepClone();
                TransactionResult result = transaction(new MutableData(box, "value"));
                Store.Set(path, result.data.box["value"]);
            }
            catch (Exception e) { return Task.FromException<DataSnapshot>(e); }
            return GetValueAsync();
        }
    }

    public sealed class DataSnapshot
    {
        readonly string path;
        readonly JToken token;

        internal DataSnapshot(string path, JToken token) { this.path = path; this.token = token; }

        public string Key { get { return Store.Key(path); } }
        public object Value { get { return Store.ToObject(token); } }
        public long ChildrenCount { get { return token is JObject o ? o.Count : 0; } }
        public bool HasChild(string path) { return Store.Find(token, path) != null; }
        public DataSnapshot Child(string path) { return new DataSnapshot(Store.Join(this.path, path), Store.Find(token, path)); }
    }

    public sealed class MutableData
    {
        internal readonly JObject box;
        readonly string path;

        internal MutableData(JObject box, string path) { this.box = box; this.path = path; }

        public MutableData Child(string path) { return new MutableData(box, Store.Join(this.path, path)); }

        public object Value
        {
            get { return Store.ToObject(Store.Find(box, path)); }
            set { Store.SetIn(box, path, Store.FromObject(value)); }
        }
    }

    public sealed class TransactionResult
    {
        internal MutableData data;

        public static TransactionResult Success(MutableData resultData) { return new TransactionResult { data = resultData }; }
    }

    /// <summary>
    /// This class has no members here, while the SDK's DatabaseError carries a code, a message and
    /// details.
    /// </summary>
    public sealed class DatabaseError { }

    public sealed class ValueChangedEventArgs : EventArgs
    {
        internal ValueChangedEventArgs(DataSnapshot snapshot) { Snapshot = snapshot; }

        public DataSnapshot Snapshot { get; }
        public DatabaseError DatabaseError { get { return null; } }
    }

    // The tree and its file, the listeners, and push keys (the web-request stand-in answers the
    // REST address from the same tree).
    internal static class Store
    {
        class Listener { public string path; public Query sender; public EventHandler<ValueChangedEventArgs> handler; public bool fired; public JToken last; }

        static readonly List<Listener> listeners = new List<Listener>();
        static JObject root = new JObject();
        static string file;
        static DateTime written;
        static long length;
        static long pushTime;
        static readonly int[] pushRandom = new int[12];

        internal static void Reset()
        {
            listeners.Clear();
            file = null;
        }

        // ---- the tree on disk ----

        internal static JObject Root
        {
            get
            {
                string now = Server.File("database.json");
                var info = new FileInfo(now);
                DateTime time = info.Exists ? info.LastWriteTimeUtc : DateTime.MinValue;
                long size = info.Exists ? info.Length : -1;
                if (now == file && time == written && size == length) return root;
                JToken read = info.Exists ? Server.Json(File.ReadAllText(now)) : null;
                root = read as JObject ?? new JObject();
                file = now; written = time; length = size;
                Changed("");
                return root;
            }
        }

        static void Save()
        {
            File.WriteAllText(file, root.ToString(Formatting.Indented));
            var info = new FileInfo(file);
            written = info.LastWriteTimeUtc;
            length = info.Length;
        }

        internal static JToken Get(string path) { return Find(Root, path); }

        internal static void Set(string path, JToken value)
        {
            SetIn(Root, path, value);
            Save();
            Changed(path);
        }

        // ---- paths and values ----

        static string[] Split(string path) { return (path ?? "").Split('/', StringSplitOptions.RemoveEmptyEntries); }

        internal static string Join(string path, string child) { return string.Join("/", Split(path).Concat(Split(child))); }

        internal static string Key(string path) { return Split(path).LastOrDefault(); }

        internal static JToken Find(JToken node, string path)
        {
            foreach (string part in Split(path)) node = (node as JObject)?[part];
            return node == null || node.Type == JTokenType.Null ? null : node;
        }

        // Sets the value at path under root; null deletes it, and nodes left empty go too.
        internal static void SetIn(JObject root, string path, JToken value)
        {
            string[] parts = Split(path);
            if (parts.Length == 0)
            {
                root.RemoveAll();
                if (value is JObject o) foreach (JProperty p in o.Properties().ToList()) root[p.Name] = p.Value;
                return;
            }
            var chain = new List<JObject> { root };
            for (int i = 0; i < parts.Length - 1; i++)
            {
                JObject next = chain[i][parts[i]] as JObject;
                if (next == null)
                {
                    if (value == null) return;
                    chain[i][parts[i]] = next = new JObject();
                }
                chain.Add(next);
            }
            if (value != null) { chain[parts.Length - 1][parts[parts.Length - 1]] = value; return; }
            chain[parts.Length - 1].Remove(parts[parts.Length - 1]);
            for (int i = parts.Length - 1; i > 0 && chain[i].Count == 0; i--) chain[i - 1].Remove(parts[i - 1]);
        }

        internal static object ToObject(JToken token)
        {
            // A node comes back as a dictionary here even when its keys are 0, 1, 2 and so on,
            // where the SDK can give such a node as a List<object>.
            if (token is JObject o) return o.Properties().ToDictionary(p => p.Name, p => ToObject(p.Value));
            if (token == null) return null;
            switch (token.Type)
            {
                case JTokenType.Integer: return (long)token;
                case JTokenType.Float: return (double)token;
                case JTokenType.Boolean: return (bool)token;
                case JTokenType.Null: return null;
                default: return (string)token;
            }
        }

        // A value the game writes as a JSON token: null (and an empty node) deletes.
        internal static JToken FromObject(object value)
        {
            switch (value)
            {
                case null: return null;
                case string s: return new JValue(s);
                case bool b: return new JValue(b);
                case sbyte _: case byte _: case short _: case ushort _: case int _: case uint _: case long _: case ulong _:
                    return new JValue(Convert.ToInt64(value));
                case float _: case double _: case decimal _:
                    double d = Convert.ToDouble(value, CultureInfo.InvariantCulture);
                    return d == Math.Floor(d) && Math.Abs(d) < 1e15 ? new JValue((long)d) : new JValue(d);
                case IDictionary dictionary:
                    var node = new JObject();
                    foreach (DictionaryEntry e in dictionary)
                    {
                        JToken child = FromObject(e.Value);
                        if (child != null) node[e.Key.ToString()] = child;
                    }
                    return node.Count == 0 ? null : node;
                // A list or array falls to this case and throws here, while the SDK's
                // SetValueAsync also accepts IList values.
                default: throw new ArgumentException("Invalid type for a database value: " + value.GetType());
            }
        }

        // A new child key: 8 characters of time in milliseconds, then 12 random ones counted up
        // within the same millisecond, so that later keys sort after earlier ones.
        internal static string PushKey()
        {
            const string chars = "-0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ_abcdefghijklmnopqrstuvwxyz";
            long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            if (now > pushTime)
            {
                pushTime = now;
                for (int i = 0; i < 12; i++) pushRandom[i] = System.Random.Shared.Next(64);
            }
            else
            {
                int i = 11;
                while (i >= 0 && pushRandom[i] == 63) pushRandom[i--] = 0;
                if (i >= 0) pushRandom[i]++;
            }
            var key = new char[20];
            long t = pushTime;
            for (int i = 7; i >= 0; i--, t /= 64) key[i] = chars[(int)(t % 64)];
            for (int i = 0; i < 12; i++) key[8 + i] = chars[pushRandom[i]];
            return new string(key);
        }

        // ---- listeners ----

        internal static void Listen(Query sender, EventHandler<ValueChangedEventArgs> handler)
        {
            var l = new Listener { path = sender.path, sender = sender, handler = handler };
            listeners.Add(l);
            Engine.Post(() => Deliver(l));
        }

        internal static void Unlisten(Query sender, EventHandler<ValueChangedEventArgs> handler)
        {
            listeners.RemoveAll(l => l.path == sender.path && l.handler == handler);
        }

        static void Changed(string path)
        {
            foreach (Listener l in listeners.ToList())
            {
                string a = l.path + "/", b = path + "/";
                if (l.path == "" || path == "" || a.StartsWith(b) || b.StartsWith(a)) Engine.Post(() => Deliver(l));
            }
        }

        static void Deliver(Listener l)
        {
            if (!listeners.Contains(l)) return;
            JToken now = Get(l.path);
            if (l.fired && JToken.DeepEquals(now, l.last)) return;
            l.fired = true;
            l.last = now?.DeepClone();
            l.handler(l.sender, new ValueChangedEventArgs(new DataSnapshot(l.path, l.last?.DeepClone())));
        }
    }
}
