/*
 * Records, for one save pass, the storage key under which each object and each collection was
 * first written. LoadSaveManager uses it to write a name reference instead of saving an instance
 * twice, and to refuse to put two different things under one key. Objects are tracked by id and
 * collections by the collection object itself, each with a matching set of used keys, and both are
 * filled only through the two AddCollectionKey overloads.
 */
using ObjectId = Core.UniqueId;
using System;
using System.Collections.Generic;

namespace Persistence
{
    /// <summary><para>The object saving context, that is, an object containing information about already saved objects, to be passed to the various save methods.</para></summary>
    public class SaveContext
    {
        private readonly HashSet<StorageKey> collectionKeys;
        private readonly Dictionary<object, StorageKey> collectionRefs;
        private readonly HashSet<StorageKey> savedKeys;
        private readonly Dictionary<ObjectId, StorageKey> objectKeys;

        /// <summary>
        /// <para>Initializes a new instance of the SaveContext class.</para>
        /// </summary>
        public SaveContext()
        {
            this.objectKeys = new Dictionary<ObjectId, StorageKey>();
            this.savedKeys = new HashSet<StorageKey>();
            this.collectionRefs = new Dictionary<object, StorageKey>();
            this.collectionKeys = new HashSet<StorageKey>();
        }

        /// <summary>
        /// Maps the object id to its key and marks the key as used; Dictionary.Add throws if the id
        /// is already present, so SaveObject checks HasObjectId first.
        /// </summary>
        internal void AddCollectionKey(KeyValuePair<ObjectId, StorageKey> entry)
        {
            this.objectKeys.Add(entry.Key, entry.Value);
            this.savedKeys.Add(entry.Value);
        }

        internal bool HasObjectId(ObjectId id)
        {
            return this.objectKeys.ContainsKey(id);
        }

        internal bool HasSavedKey(StorageKey key)
        {
            return this.savedKeys.Contains(key);
        }

        /// <summary>
        /// Throws KeyNotFoundException for an unrecorded id, so call it only after HasObjectId
        /// returns true.
        /// </summary>
        internal StorageKey GetObjectKey(ObjectId id)
        {
            return this.objectKeys[id];
        }

        /// <summary>
        /// Same pairing for collections and string-keyed dictionaries, called by SaveCollection and
        /// SaveDictionary after HasCollectionRef and HasCollectionKey both returned false.
        /// </summary>
        internal void AddCollectionKey(KeyValuePair<object, StorageKey> entry)
        {
            this.collectionRefs.Add(entry.Key, entry.Value);
            this.collectionKeys.Add(entry.Value);
        }

        internal bool HasCollectionRef(object collection)
        {
            return this.collectionRefs.ContainsKey(collection);
        }

        internal bool HasCollectionKey(StorageKey key)
        {
            return this.collectionKeys.Contains(key);
        }

        internal StorageKey GetCollectionKey(object collection)
        {
            return this.collectionRefs[collection];
        }
    }
}
