/*
 * Converts saveable entities to and from a byte array by saving them under one fixed key in a
 * DictionaryStore and reading that key back. Serialize and Deserialize must agree on RootKey.
 * Reading fails with ArgumentException when the bytes lack that key or when the loaded object is
 * not the requested type.
 */
namespace s4syno
{
    using System;

    internal static class BinarySerializer
    {
        /// <summary>
        /// Both directions use this key, so bytes written under any other top-level key are
        /// rejected by DeserializeObject.
        /// </summary>
        private const string RootKey = "root";

        internal static T Deserialize<T>(byte[] bytes)
            where T : class, s4lo.ISaveableEntity
        {
            object obj = DeserializeObject(bytes);
            // An `is` test is also false for null, so a root entry that loads as null is reported
            // as a type mismatch as well.
            if (!(obj is T))
            {
                throw new ArgumentException("Given bytes result in a different type of ILoadSave entity.");
            }
            return (T)obj;
        }

        internal static byte[] Serialize(Persistence.IReplicaReader source)
        {
            var document = new Persistence.DictionaryStore();
            Persistence.LoadSaveManager.SaveObject(source, document, new Persistence.StorageKey(RootKey), new Persistence.SaveContext());
            return document.SerializeToBytes(true);
        }

        private static object DeserializeObject(byte[] bytes)
        {
            var document = new Persistence.DictionaryStore();
            document.LoadFromBytes(bytes, true);
            // The key is checked before loading so that a missing root gives a clear
            // ArgumentException.
            var rootState = Persistence.LoadSaveManager.HasEntry(document, new Persistence.StorageKey(RootKey));
            if (!rootState)
            {
                throw new ArgumentException("Invalid root element key.");
            }
            return Persistence.LoadSaveManager.LoadDictionary(document, new Persistence.StorageKey(RootKey), new Persistence.ValueStore());
        }
    }
}
