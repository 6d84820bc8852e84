/*
 * Issues identifiers from two ranges of one 64-bit value. NewIntId draws from a counter starting
 * at 1, while the public constructor takes values from 2^32 upward under idLock. Equals, the ==
 * operator and GetHashCode all look only at that stored value.
 */
namespace Core
{
    public class UniqueId
    {
        // Equality.
        private bool IdEquals(UniqueId other)
        {
            return id == other.id;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            // The argument is typed object, so this is a reference check and the UniqueId operator
            // overload is not chosen.
            if (this == obj)
            {
                return true;
            }

            // The types must match exactly, so a subclass instance never equals a base instance
            // holding the same value.
            if (obj.GetType() != GetType())
            {
                return false;
            }

            return IdEquals((UniqueId) obj);
        }

        // IDs.
        private static int nextIntId = 1;
        public static UniqueId NewIntId() { return new UniqueId(System.Threading.Interlocked.Increment(ref nextIntId) - 1); }

        // int64: [int:int]
        private static long nextLongId = 1L << 32;

        // Serializer.
        private static readonly object idLock = new object();

        // Backing fields.
        private readonly long id;

        public UniqueId()
        {
            lock (idLock)
            {
                var intId = nextLongId;
                nextLongId += 1;

                id = intId;
            }
        }

        private UniqueId(int intId)
        {
            lock (idLock)
            {
                id = intId;
            }
        }

        public int IntId
        {
            get
            {
                // Constructor ids are at least 2^32 and would not fit an int; NewIntId ids stay
                // below that and pass.
                if (id >= (1L << 32))
                {
                    throw new System.Exception
                    (
                        "Can only use Uuids created via " + nameof(NewIntId) + " as IntId."
                    );
                }

                return (int) id;
            }
        }
        public ulong ULongId => (ulong) id;
        public long LongId => id;

        public static bool operator ==(UniqueId id1, UniqueId id2)
        {
            // The casts to object force a reference comparison and avoid calling this operator
            // again; two nulls compare equal.
            if ((object) id1 == null)
            {
                return (object) id2 == null;
            }

            if ((object) id2 == null)
            {
                return false;
            }

            return id1.IdEquals(id2);
        }

        public static bool operator !=(UniqueId id1, UniqueId id2) { return !(id1 == id2); }

        /// <summary>
        /// The hash comes from id alone, which keeps it consistent with Equals.
        /// </summary>
        public override int GetHashCode() { return id.GetHashCode(); }

        public override string ToString() { return id.ToString(); }
    }
}
