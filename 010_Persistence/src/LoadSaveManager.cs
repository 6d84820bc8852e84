using ObjectId = Core.UniqueId;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Persistence
{
    /// <summary>
    /// Provides methods for saving and loading objects of types that implement <see cref="IReplicaWriter"/> or <see cref="IReplicaReader"/>.
    /// </summary>
    /// <remarks><para>Before an object can be loaded, an instance creator delegate needs to be registered with
    /// <see cref="RegisterCreator(string, ByteRange, SessionFactory)"/> once for its type and version.</para></remarks>
    /// <seealso cref="IReplicaWriter"/>
    /// <seealso cref="IReplicaReader"/>
    public static class LoadSaveManager
    {
        private static readonly Dictionary<string, List<Tuple<ByteRange, SessionFactory>>> creators = new Dictionary<string, List<Tuple<ByteRange, SessionFactory>>>();
        private const string ValueSuffix = "V";
        private const string KeySuffix = "K";

        /// <summary>
        /// Registers the specified instance creator delegate (<paramref name="creator"/>) for the specified type and version (<paramref name="typeName"/> and <paramref name="version"/>).
        /// </summary>
        /// <param name="typeName">The name of the type for which the specified instance creator delegate is to be registered with the current
        /// LoadSaveObjectManagement.</param>
        /// <param name="version">The version of the type for which the specified instance creator delegate is to be registered with the current
        /// LoadSaveObjectManagement.</param>
        /// <param name="creator">The instance creator delegate for the specified type and version.</param>
        /// <exception cref="System.Exception"><paramref name="creator"/> is null.</exception>
        /// <exception cref="System.Exception">The current LoadSaveObjectManagement already contains a different instance creator
        /// delegate for the specified type and version.</exception>
        public static void RegisterCreator(string typeName, ByteRange version, SessionFactory creator)
        {
            if (creator == null)
            {
                throw new Exception("The instance creator delegate must not be null.");
            }
            if (creators.ContainsKey(typeName))
            {
                bool found = false;
                foreach (Tuple<ByteRange, SessionFactory> entry in creators[typeName])
                {
                    if (entry.Item1.Start == version.Start && entry.Item1.End == version.End)
                    {
                        if (entry.Item2 != creator)
                        {
                            throw new Exception("A different instance creator has already been registered for type \"" + typeName + "\", Version " + version.Start + "." + version.End + ".");
                        }
                        found = true;
                    }
                }
                if (!found)
                {
                    creators[typeName].Add(new Tuple<ByteRange, SessionFactory>(version, creator));
                }
            }
            else
            {
                List<Tuple<ByteRange, SessionFactory>> list = new List<Tuple<ByteRange, SessionFactory>>();
                list.Add(new Tuple<ByteRange, SessionFactory>(version, creator));
                creators.Add(typeName, list);
            }
        }

        /// <summary>Indicates whether the specified instance creator delegate (<paramref name="creator"/>) has been registered
        /// for the specified type (<paramref name="typeName"/>).</summary>
        /// <param name="typeName">The type for which it is to be determined whether the specified instance creator delegate has
        /// been registered.</param>
        /// <param name="version">The version of the type for which it is to be determined whether the specified instance
        /// creator delegate has been registered.</param>
        /// <param name="creator">The instance creator delegate for which it is to be determined whether it has been registered
        /// for the specified type.</param>
        /// <returns>true if the specified instance creator delegate has been registered for the specified type and
        /// version; otherwise, false.</returns>
        public static bool IsCreatorRegistered(string typeName, ByteRange version, SessionFactory creator)
        {
            if (!creators.ContainsKey(typeName))
            {
                return false;
            }
            foreach (Tuple<ByteRange, SessionFactory> entry in creators[typeName])
            {
                if (entry.Item1.Start == version.Start && entry.Item1.End == version.End)
                {
                    return entry.Item2 == creator;
                }
            }
            return false;
        }

        /// <summary>
        /// Indicates whether the specified <see cref="ValueCodecBase"/> contains an entry that can be loaded into an object implementing
        /// the interface <see cref="IReplicaWriter"/> or <see cref="IReplicaReader"/> with the specified key
        /// (<paramref name="key"/>).
        /// </summary>
        /// <param name="dictionary">The dictionary in which to search for an entry that can be loaded into an object implementing the interface <see cref="IReplicaWriter"/>
        /// or <see cref="IReplicaReader"/>.</param>
        /// <param name="key">The key of the entry to search for.</param>
        /// <returns><para>true if <paramref name="dictionary"/> contains an entry that can be loaded into an object implementing the interface <see cref="IReplicaWriter"/>
        /// or <see cref="IReplicaReader"/> for the specified key; otherwise, false.</para></returns>
        public static bool HasEntry(ValueCodecBase dictionary, StorageKey key)
        {
            return dictionary.HasChanged(key) || dictionary.IsEmpty(key) || dictionary.IsLocked(key);
        }

        /// <summary>Returns an object that is loaded with the values stored in the dictionary for the specified key.</summary>
        /// <param name="dictionary">The dictionary that stores the values used for loading the object.</param>
        /// <param name="key">The key of the entry for which the object is to be loaded.</param>
        /// <param name="store">An object that provides load contextual information.</param>
        /// <returns>An object of a type that implements <see cref="IReplicaWriter"/>.</returns>
        /// <exception cref="System.Exception">The specified dictionary does not contain a value of supported type for the specified key,
        /// that is, no value for which <see cref="HasEntry(ValueCodecBase, StorageKey)"/> returns true is stored at <paramref name="key"/>.</exception>
        public static IReplicaWriter LoadDictionary(ValueCodecBase dictionary, StorageKey key, ValueStore store)
        {
            if (!HasEntry(dictionary, key))
            {
                throw new Exception("The dictionary to load from does not contain an entry with the key \"" + key + "\".");
            }
            if (dictionary.IsLocked(key))
            {
                return null;
            }
            if (store.Handlers.ContainsKey(key))
            {
                return (IReplicaWriter)store.Handlers[key];
            }
            else
            {
                if (dictionary.IsEmpty(key))
                {
                    StorageKey target = dictionary.Fork(key);
                    return LoadDictionary(dictionary, target, store);
                }
                else
                {
                    string typeName = dictionary.GetLabel(key);
                    if (!creators.ContainsKey(typeName))
                    {
                        throw new Exception("The requested type \"" + typeName + "\" has not been registered in the LoadSaveObjectManagement.");
                    }
                    SessionFactory creator;
                    if (dictionary.IsTracked)
                    {
                        int major = dictionary.GetCount(key), minor = dictionary.GetIndex(key);
                        ByteRange requested = new ByteRange(major, minor);
                        List<Tuple<ByteRange, SessionFactory>> candidates = new List<Tuple<ByteRange, SessionFactory>>();
                        foreach (Tuple<ByteRange, SessionFactory> entry in creators[typeName])
                        {
                            if (entry.Item1.Start == requested.Start)
                            {
                                candidates.Add(entry);
                            }
                        }
                        if (candidates.Count == 0)
                        {
                            throw new Exception("The requested type \"" + typeName + "\" has been registered in the LoadSaveObjectManagement, but does not match the requested major version " + requested.Start + ".");
                        }
                        Tuple<ByteRange, SessionFactory> exact = null;
                        Tuple<ByteRange, SessionFactory> latest = null;
                        int highestMinor = int.MinValue;
                        foreach (Tuple<ByteRange, SessionFactory> candidate in candidates)
                        {
                            if (candidate.Item1.End == requested.End)
                            {
                                exact = candidate;
                            }
                            if (candidate.Item1.End >= highestMinor)
                            {
                                highestMinor = candidate.Item1.End;
                                latest = candidate;
                            }
                        }
                        if (exact != null)
                        {
                            creator = exact.Item2;
                        }
                        else
                        {
                            creator = latest.Item2;
                        }
                    }
                    else
                    {
                        creator = creators[typeName].First().Item2;
                    }
                    IReplicaWriter instance = creator();
                    store.Handlers.Add(key, instance);
                    instance.Push(dictionary, key, store);
                    return instance;
                }
            }
        }

        /// <summary>
        /// Saves an object of a type that implements <see cref="IReplicaReader"/> in the specified dictionary using the specified entry key.
        /// </summary>
        /// <param name="item">The object to save in the specified dictionary.</param>
        /// <param name="dictionary">The dictionary in which the specified object is to be saved.</param>
        /// <param name="key">The key of the entry in the specified dictionary where the specified object is to be saved.</param>
        /// <param name="context">An object that provides save contextual information.</param>
        /// <exception cref="System.Exception">When another object has already been saved under the specified entry key in the specified dictionary.</exception>
        public static void SaveObject(IReplicaReader item, ValueCodecBase dictionary, StorageKey key, SaveContext context)
        {
            if (item == null)
            {
                dictionary.Reset(key);
                return;
            }
            if (context.HasObjectId(item.Id))
            {
                if (key != context.GetObjectKey(item.Id))
                {
                    dictionary.SetName(key, context.GetObjectKey(item.Id).GetPath());
                }
            }
            else
            {
                if (context.HasSavedKey(key))
                {
                    throw new Exception("Another object has already been saved under the key \"" + key.GetPath() + "\".");
                }
                context.AddCollectionKey(new KeyValuePair<ObjectId, StorageKey>(item.Id, key));
                dictionary.SetLabel(key, item.Label);
                if (dictionary.IsTracked)
                {
                    dictionary.SetCount(key, item.Metadata.Start);
                    dictionary.SetIndex(key, item.Metadata.End);
                }
                item.Read(dictionary, key, context);
            }
        }

        /// <summary>
        /// Indicates whether the specified <see cref="ValueCodecBase"/> contains an entry that can be loaded into a <see cref="System.Collections.Generic.ICollection{T}"/> whose items 
        /// implement <see cref="IReplicaWriter"/> or <see cref="IReplicaReader"/>, within the specified collection key (<paramref name="key"/>).
        /// </summary>
        /// <param name="dictionary">The dictionary in which to search for an entry that can be loaded into a <see cref="System.Collections.Generic.ICollection{T}"/> whose items
        /// implement <see cref="IReplicaWriter"/> or <see cref="IReplicaReader"/>.</param>
        /// <param name="key">The key of the entry to search for.</param>
        /// <returns><para>true if <paramref name="dictionary"/> contains an entry that can be loaded into a <see cref="System.Collections.Generic.ICollection{T}"/> whose items implement
        /// <see cref="IReplicaWriter"/> or <see cref="IReplicaReader"/> for the specified key; otherwise, false.</para></returns>
        public static bool HasCollectionEntry(ValueCodecBase dictionary, StorageKey key)
        {
            StorageKey rootKey = key.WithRoot();
            return dictionary.Validate(rootKey) || dictionary.IsEmpty(rootKey);
        }

        /// <summary>
        /// Loads <see cref="IReplicaWriter"/> objects from a <see cref="ValueCodecBase"/> instance into a <see cref="System.Collections.Generic.ICollection{T}"/> of type <c>T</c> whose items
        /// implement <see cref="IReplicaWriter"/>.
        /// </summary>
        /// <typeparam name="T">The type of the <see cref="System.Collections.Generic.ICollection{T}"/> instance's items. Can be both an interface type as well
        /// as a specific type, as long as it implements <see cref="IReplicaWriter"/>.</typeparam>
        /// <param name="collection">The <see cref="System.Collections.Generic.ICollection{T}"/> instance to load items of type <c>T</c> into. Can but does not need to contain
        /// items at the moment of being delivered to the method.</param>
        /// <param name="dictionary">The dictionary from which the objects are to be loaded into the <see cref="System.Collections.Generic.ICollection{T}"/> instance.</param>
        /// <param name="key">The key of the entry in the specified dictionary which contains the collection key.</param>
        /// <param name="store">An object that provides load contextual information.</param>
        /// <exception cref="System.Exception">When the specified dictionary does not contain an entry with the specified key for which
        /// <see cref="HasCollectionEntry(ValueCodecBase, StorageKey)"/> returns true.</exception>
        public static void LoadCollection<T>(ICollection<T> collection, ValueCodecBase dictionary, StorageKey key, ValueStore store) where T : IReplicaWriter
        {
            if (!HasCollectionEntry(dictionary, key))
            {
                throw new Exception("The dictionary to load from does not contain an entry with the key \"" + key.GetPath() + "\".");
            }
            StorageKey rootKey = key.WithRoot();
            if (dictionary.IsEmpty(rootKey))
            {
                StorageKey target = dictionary.Fork(rootKey);
                LoadCollection(collection, dictionary, target, store);
                return;
            }
            collection.Clear();
            int index = 0;
            StorageKey itemKey = new StorageKey(rootKey);
            itemKey.AddIndex(index);
            while (HasEntry(dictionary, itemKey))
            {
                collection.Add((T)LoadDictionary(dictionary, itemKey, store));
                index++;
                itemKey = new StorageKey(rootKey);
                itemKey.AddIndex(index);
            }
        }

        /// <summary>
        /// Saves a <see cref="System.Collections.Generic.ICollection{T}"/> of type <c>T</c> whose items implement <see cref="IReplicaReader"/> in the specified
        /// dictionary using specified entry key.
        /// </summary>
        /// <typeparam name="T">The type of the <see cref="System.Collections.Generic.ICollection{T}"/> instance's items. Can be both an interface type as well
        /// as a specific type.</typeparam>
        /// <param name="collection">The <see cref="System.Collections.Generic.ICollection{T}"/> to save in the specified dictionary.</param>
        /// <param name="dictionary">The dictionary in which the specified collection is to be saved.</param>
        /// <param name="key">The key of the entry in the specified dictionary where the specified object is to be saved.</param>
        /// <param name="context">An object that provides save contextual information.</param>
        /// <exception cref="System.Exception">When <paramref name="collection"/> is null.</exception>
        /// <exception cref="System.Exception">When another object has already been saved under the specified entry key in the specified dictionary.</exception>
        public static void SaveCollection<T>(ICollection<T> collection, ValueCodecBase dictionary, StorageKey key, SaveContext context) where T : IReplicaReader
        {
            if (collection == null)
            {
                throw new Exception("A collection to be saved must not be null.");
            }
            StorageKey rootKey = key.WithRoot();
            if (context.HasCollectionRef(collection))
            {
                if (rootKey != context.GetCollectionKey(collection))
                {
                    dictionary.SetName(rootKey, context.GetCollectionKey(collection).GetPath());
                }
            }
            else
            {
                if (context.HasCollectionKey(rootKey))
                {
                    throw new Exception("Another object has already been saved under the key \"" + key.GetPath() + "\".");
                }
                context.AddCollectionKey(new KeyValuePair<object, StorageKey>(collection, rootKey));
                dictionary.WriteValue(rootKey, collection.Count);
                int index = 0;
                foreach (T item in collection)
                {
                    StorageKey itemKey = new StorageKey(rootKey);
                    itemKey.AddIndex(index);
                    SaveObject(item, dictionary, itemKey, context);
                    index++;
                }
            }
        }

        /// <summary>
        /// Indicates whether the specified <see cref="ValueCodecBase"/> contains an entry that can be loaded into a <see cref="System.Collections.Generic.Dictionary{K, V}"/> with keys of type
        /// <see cref="string"/> and values of type <c>T</c>, whose values
        /// implement <see cref="IReplicaWriter"/> or <see cref="IReplicaReader"/>, for the specified key.
        /// </summary>
        /// <param name="dictionary">The dictionary in which to search for an entry that can be loaded into the aforementioned <see cref="System.Collections.Generic.Dictionary{K, V}"/>.</param>
        /// <param name="key">The key of the entry to search for.</param>
        /// <returns><para>true if <paramref name="dictionary"/> contains an entry that can be loaded into a <see cref="System.Collections.Generic.Dictionary{K, V}"/> in which the values
        /// implement <see cref="IReplicaWriter"/> or <see cref="IReplicaReader"/> for the specified key; otherwise, false.</para></returns>
        public static bool HasDictionaryEntry(ValueCodecBase dictionary, StorageKey key)
        {
            StorageKey tailKey = key.WithTail();
            return dictionary.Validate(tailKey) || dictionary.IsEmpty(tailKey) || dictionary.IsLocked(key);
        }

        /// <summary>
        /// Loads <see cref="IReplicaWriter"/> objects from a <see cref="ValueCodecBase"/> instance into a <see cref="System.Collections.Generic.Dictionary{K, V}"/> with keys of type <see cref="string"/> and values of type
        /// <c>T</c>, whose values implement <see cref="IReplicaWriter"/>.
        /// </summary>
        /// <typeparam name="T">The type of the <see cref="System.Collections.Generic.Dictionary{K, V}"/> instance's values. Can be both an interface type as well
        /// as a specific type, as long as it implements <see cref="IReplicaWriter"/>.</typeparam>
        /// <param name="dictionary">The dictionary from which to load the <see cref="IReplicaWriter"/> objects.</param>
        /// <param name="key">The key of the entry in the specified dictionary which contains the collection.</param>
        /// <param name="store">An object that provides load contextual information.</param>
        /// <exception cref="System.Exception">When the dictionary does not contain an entry with the specified key for which
        /// <see cref="HasDictionaryEntry(ValueCodecBase, StorageKey)"/> returns true.</exception>
        /// <returns>A <see cref="System.Collections.Generic.Dictionary{K, V}"/> with keys of type <see cref="string"/> and values of type <c>T</c>, or null if the entry is locked.</returns>
        public static Dictionary<string, T> LoadDictionary<T>(ValueCodecBase dictionary, StorageKey key, ValueStore store) where T : IReplicaWriter
        {
            if (!HasDictionaryEntry(dictionary, key))
            {
                throw new Exception("The dictionary to load from does not contain an entry with the key \"" + key.GetPath() + "\".");
            }
            if (dictionary.IsLocked(key))
            {
                return null;
            }
            StorageKey tailKey = key.WithTail();
            if (store.Handlers.ContainsKey(tailKey))
            {
                return (Dictionary<string, T>)store.Handlers[tailKey];
            }
            if (dictionary.IsEmpty(tailKey))
            {
                tailKey = dictionary.Fork(tailKey);
                if (store.Handlers.ContainsKey(tailKey))
                {
                    return (Dictionary<string, T>)store.Handlers[tailKey];
                }
            }
            Dictionary<string, T> result = new Dictionary<string, T>();
            store.Handlers.Add(tailKey, result);
            dictionary.ExchangePrimitive(tailKey, out int count, 0);
            for (int i = 0; i < count; i++)
            {
                StorageKey elementKey = tailKey.WithElement(i), entryKey = elementKey + KeySuffix, valueKey = elementKey + ValueSuffix;
                if (dictionary.HasChanged(valueKey) || dictionary.IsEmpty(valueKey))
                {
                    dictionary.ExchangePrimitive(entryKey, out string name, "");
                    result.Add(name, (T)LoadDictionary(dictionary, valueKey, store));
                }
            }
            return result;
        }

        /// <summary>
        /// Saves a <see cref="System.Collections.Generic.Dictionary{K, V}"/> with keys of type <see cref="string"/> and values of type <c>T</c>, whose values implement
        /// <see cref="IReplicaReader"/>, in the specified dictionary using specified entry key.
        /// </summary>
        /// <typeparam name="T">The type of the <see cref="System.Collections.Generic.Dictionary{K, V}"/> instance's values. Can be both an interface type as well
        /// as a specific type.</typeparam>
        /// <param name="source">The <see cref="System.Collections.Generic.Dictionary{K, V}"/> to save in the specified dictionary.</param>
        /// <param name="dictionary">The dictionary in which the specified collection is to be saved.</param>
        /// <param name="key">The key of the entry in the specified dictionary where the specified object is to be saved.</param>
        /// <param name="context">An object that provides save contextual information.</param>
        /// <exception cref="System.Exception">When another object has already been saved under the specified entry key in the specified dictionary.</exception>
        public static void SaveDictionary<T>(Dictionary<string, T> source, ValueCodecBase dictionary, StorageKey key, SaveContext context) where T : IReplicaReader
        {
            if (source == null)
            {
                dictionary.Reset(key);
                return;
            }
            StorageKey tailKey = key.WithTail();
            if (context.HasCollectionRef(source))
            {
                if (tailKey != context.GetCollectionKey(source))
                {
                    dictionary.SetName(tailKey, context.GetCollectionKey(source).GetPath());
                }
            }
            else
            {
                if (context.HasCollectionKey(tailKey))
                {
                    throw new Exception("Another object has already been saved under the key \"" + key.GetPath() + "\".");
                }
                context.AddCollectionKey(new KeyValuePair<object, StorageKey>(source, tailKey));
                dictionary.WriteValue(tailKey, source.Count);
                int index = 0;
                foreach (KeyValuePair<string, T> pair in source)
                {
                    StorageKey elementKey = tailKey.WithElement(index), entryKey = elementKey + KeySuffix, valueKey = elementKey + ValueSuffix;
                    dictionary.WriteValue(entryKey, pair.Key);
                    SaveObject(pair.Value, dictionary, valueKey, context);
                    index++;
                }
            }
        }
    }
}
