namespace s4syno
{
    using System;

    /// <summary>
    /// Reads and writes entities as a serialization document whose entity sits under a single fixed
    /// root key.
    /// </summary>
    internal static class BinarySerializer
    {
        /// <summary>
        /// Serialize and DeserializeObject must use the same key, or stored bytes can no longer be
        /// read.
        /// </summary>
        private const string RootKey = "root";

        internal static T Deserialize<T>(byte[] bytes)
            where T : class, s4lo.ISaveableEntity
        {
            object obj = DeserializeObject(bytes);
            // A type mismatch throws instead of returning null, so callers never receive a
            // partially matching entity.
            if (!(obj is T))
            {
                throw new ArgumentException("Given bytes result in a different type of ILoadSave entity.");
            }
            return (T)obj;
        }

        internal static byte[] Serialize(s4lo.ISerializedSource source)
        {
            var document = new s4lo.SerializationDocument();
            s4lo.SerializationHelper.aeir(source, document, new s4lo.RootElementKey(RootKey), new s4lo.SerializationContext());
            return document.bqyy(true);
        }

        private static object DeserializeObject(byte[] bytes)
        {
            var document = new s4lo.SerializationDocument();
            document.bqyz(bytes, true);
            var rootState = s4lo.SerializationHelper.aeir(document, new s4lo.RootElementKey(RootKey));
            // The root key is checked first so bytes without it fail with a clear message before
            // resolving the entity.
            if (!rootState)
            {
                throw new ArgumentException("Invalid root element key.");
            }
            return s4lo.SerializationHelper.aeir(document, new s4lo.RootElementKey(RootKey), new s4lo.EntityResolver());
        }
    }
}
