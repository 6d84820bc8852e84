/*
 * Reads and writes a single-file archive of keyed byte blocks, with an optional GZip pass on each
 * block. In write mode, each typed Write call records the current write offset under its key and
 * appends a block made of a 4-byte length plus the payload. Finish then writes the root block and
 * an index that maps keys to offsets, and puts the root's offset in the 8-byte header. In read
 * mode, the constructor follows the header to the root block and loads the index that comes right
 * after it. Each read then seeks to a key's recorded offset and decodes that block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Numerics;
using System.IO.Compression;

namespace Persistence {
    internal class BinaryArchive {

        // DATA
        // --------------------------------------------------

        private const long HeaderSize = 8;

        private FileStream stream;
        /// <summary>
        /// Applies to every block, the index included, but the file does not record it, so a reader
        /// must pass the same flag the writer used or the blocks will not decode.
        /// </summary>
        private Boolean compressed;
        /// <summary>
        /// End of the last block written, which is also where the next block goes; in write mode it
        /// always equals stream.Length.
        /// </summary>
        private Int64 writePosition;
        /// <summary>
        /// Filled only in read mode; it stays null for an archive opened for writing.
        /// </summary>
        private Byte[] rootData;
        /// <summary>
        /// Maps each key to the offset of its length prefix. It is built up during writing and
        /// replaced by the stored index during reading.
        /// </summary>
        private Dictionary<StorageKey, Int64> offsets = new Dictionary<StorageKey, Int64>();

        // LIFETIME
        // --------------------------------------------------

        internal BinaryArchive( String path, ArchiveStore.StorageMode mode, Boolean compress ) {

            compressed = compress;

            // Inline opens an existing file for reading; any other mode creates or truncates the
            // file for writing, so the same instance never does both.
            if( mode == ArchiveStore.StorageMode.Inline ) {
                stream = new FileStream( path, FileMode.Open,   FileAccess.Read );
                try {
                    ReadHeader();
                    ReadIndex();
                } catch {
                    stream.Close();
                    throw;
                }
            } else {
                stream = new FileStream( path, FileMode.Create, FileAccess.Write );
                InitializeWrite();
            }
        }

        /// <summary>
        /// Fallback for when neither Close nor Finish was called; the null check covers a
        /// constructor that threw before the stream was assigned.
        /// </summary>
        ~BinaryArchive() {
            stream?.Close();
        }

        // MAIN
        // --------------------------------------------------

        internal Boolean Contains( StorageKey key ) {
            return offsets.ContainsKey( key );
        }

        /// <summary>
        /// The order matters: WriteHeader records the current writePosition, which is exactly where
        /// WriteBlock then puts the root data, and the index must come right after the root because
        /// ReadHeader leaves the stream positioned there for ReadIndex.
        /// </summary>
        internal void Finish( Byte[] data ) {

            WriteHeader();
            WriteBlock( data );
            WriteIndex();
            stream.Close();
        }

        internal void Close() {
            stream.Close();
        }

        /// <summary>
        /// Returns null for an archive opened for writing.
        /// </summary>
        internal Byte[] GetRootData() {
            return rootData;
        }

        /// <summary>
        /// Every Write method follows this pattern. The offset is recorded before the block is
        /// written, and Dictionary.Add throws on a duplicate key before any bytes go out, so a
        /// rejected key leaves the file unchanged.
        /// </summary>
        internal void WriteBoolArray( StorageKey key, Boolean[] values ) {
            offsets.Add( key, writePosition );
            WriteBlock( BinaryConverter.BoolArrayToBytes( values ) );
        }

        internal void WriteShortArray( StorageKey key, Int16[] values ) {
            offsets.Add( key, writePosition );
            WriteBlock( BinaryConverter.Int16ArrayToBytes( values ) );
        }

        internal void WriteUShortArray( StorageKey key, UInt16[] values ) {
            offsets.Add( key, writePosition );
            WriteBlock( BinaryConverter.UInt16ArrayToBytes( values ) );
        }

        internal void WriteIntArray( StorageKey key, Int32[] values ) {
            offsets.Add( key, writePosition );
            WriteBlock( BinaryConverter.Int32ArrayToBytes( values ) );
        }

        internal void WriteUIntArray( StorageKey key, UInt32[] values ) {
            offsets.Add( key, writePosition );
            WriteBlock( BinaryConverter.UInt32ArrayToBytes( values ) );
        }

        internal void WriteLongArray( StorageKey key, Int64[] values ) {
            offsets.Add( key, writePosition );
            WriteBlock( BinaryConverter.Int64ArrayToBytes( values ) );
        }

        internal void WriteULongArray( StorageKey key, UInt64[] values ) {
            offsets.Add( key, writePosition );
            WriteBlock( BinaryConverter.UInt64ArrayToBytes( values ) );
        }

        internal void WriteFloatArray( StorageKey key, Single[] values ) {
            offsets.Add( key, writePosition );
            WriteBlock( BinaryConverter.SingleArrayToBytes( values ) );
        }

        internal void WriteDoubleArray( StorageKey key, Double[] values ) {
            offsets.Add( key, writePosition );
            WriteBlock( BinaryConverter.DoubleArrayToBytes( values ) );
        }

        internal void WriteByteArray( StorageKey key, Byte[] values ) {
            offsets.Add( key, writePosition );
            WriteBlock( BinaryConverter.ByteArrayToBytes( values ) );
        }

        internal void WriteSByteArray( StorageKey key, SByte[] values ) {
            offsets.Add( key, writePosition );
            WriteBlock( BinaryConverter.SByteArrayToBytes( values ) );
        }

        internal void WriteDecimalArray( StorageKey key, Decimal[] values ) {
            offsets.Add( key, writePosition );
            WriteBlock( BinaryConverter.DecimalArrayToBytes( values ) );
        }

        internal void WriteCharArray( StorageKey key, Char[] values ) {
            offsets.Add( key, writePosition );
            WriteBlock( BinaryConverter.CharArrayToBytes( values ) );
        }

        internal void WriteStringArray( StorageKey key, String[] values ) {
            offsets.Add( key, writePosition );
            WriteBlock( BinaryConverter.StringArrayToBytes( values ) );
        }

        internal void WriteComplexArray( StorageKey key, Complex[] values ) {
            offsets.Add( key, writePosition );
            WriteBlock( BinaryConverter.ComplexArrayToBytes( values ) );
        }

        internal void WriteBoolCollection( StorageKey key, ICollection<Boolean> values ) {
            offsets.Add( key, writePosition );
            WriteBlock( BinaryConverter.BoolCollectionToBytes( values ) );
        }

        internal void WriteShortCollection( StorageKey key, ICollection<Int16> values ) {
            offsets.Add( key, writePosition );
            WriteBlock( BinaryConverter.Int16CollectionToBytes( values ) );
        }

        internal void WriteUShortCollection( StorageKey key, ICollection<UInt16> values ) {
            offsets.Add( key, writePosition );
            WriteBlock( BinaryConverter.UInt16CollectionToBytes( values ) );
        }

        internal void WriteIntCollection( StorageKey key, ICollection<Int32> values ) {
            offsets.Add( key, writePosition );
            WriteBlock( BinaryConverter.Int32CollectionToBytes( values ) );
        }

        internal void WriteUIntCollection( StorageKey key, ICollection<UInt32> values ) {
            offsets.Add( key, writePosition );
            WriteBlock( BinaryConverter.UInt32CollectionToBytes( values ) );
        }

        internal void WriteLongCollection( StorageKey key, ICollection<Int64> values ) {
            offsets.Add( key, writePosition );
            WriteBlock( BinaryConverter.Int64CollectionToBytes( values ) );
        }

        internal void WriteULongCollection( StorageKey key, ICollection<UInt64> values ) {
            offsets.Add( key, writePosition );
            WriteBlock( BinaryConverter.UInt64CollectionToBytes( values ) );
        }

        internal void WriteFloatCollection( StorageKey key, ICollection<Single> values ) {
            offsets.Add( key, writePosition );
            WriteBlock( BinaryConverter.SingleCollectionToBytes( values ) );
        }

        internal void WriteDoubleCollection( StorageKey key, ICollection<Double> values ) {
            offsets.Add( key, writePosition );
            WriteBlock( BinaryConverter.DoubleCollectionToBytes( values ) );
        }

        internal void WriteByteCollection( StorageKey key, ICollection<Byte> values ) {
            offsets.Add( key, writePosition );
            WriteBlock( BinaryConverter.ByteCollectionToBytes( values ) );
        }

        internal void WriteSByteCollection( StorageKey key, ICollection<SByte> values ) {
            offsets.Add( key, writePosition );
            WriteBlock( BinaryConverter.SByteCollectionToBytes( values ) );
        }

        internal void WriteDecimalCollection( StorageKey key, ICollection<Decimal> values ) {
            offsets.Add( key, writePosition );
            WriteBlock( BinaryConverter.DecimalCollectionToBytes( values ) );
        }

        internal void WriteCharCollection( StorageKey key, ICollection<Char> values ) {
            offsets.Add( key, writePosition );
            WriteBlock( BinaryConverter.CharCollectionToBytes( values ) );
        }

        internal void WriteStringCollection( StorageKey key, ICollection<String> values ) {
            offsets.Add( key, writePosition );
            WriteBlock( BinaryConverter.StringCollectionToBytes( values ) );
        }

        internal void WriteComplexCollection( StorageKey key, ICollection<Complex> values ) {
            offsets.Add( key, writePosition );
            WriteBlock( BinaryConverter.ComplexCollectionToBytes( values ) );
        }

        /// <summary>
        /// Same pattern for value types that implement ISerializableValue; how each struct becomes
        /// bytes is left to BinaryConverter.
        /// </summary>
        internal void WriteStructArray< T >( StorageKey key, T[] values ) where T: struct, ISerializableValue {
            offsets.Add( key, writePosition );
            WriteBlock( BinaryConverter.StructArrayToBytes< T >( values ) );
        }

        internal void WriteStructCollection< T >( StorageKey key, ICollection< T > values ) where T: struct, ISerializableValue {
            offsets.Add( key, writePosition );
            WriteBlock( BinaryConverter.StructCollectionToBytes< T >( values ) );
        }

        /// <summary>
        /// The count is passed through to the converter with the raw block. A key that is not in
        /// the index throws KeyNotFoundException from ReadEntry.
        /// </summary>
        internal T[] ReadArray< T >( StorageKey key, Int32 count ) {
            return BinaryConverter.ReadValues< T >( ReadEntry( key ), count );
        }

        internal void ReadIntoCollection< T >( StorageKey key, ICollection< T > values, Int32 count ) {
            BinaryConverter.FillCollection( ReadEntry( key ), values, count );
        }

        internal T[] ReadStructArray< T >( StorageKey key ) where T: struct, ISerializableValue {
            return BinaryConverter.ReadStructArray< T >( ReadEntry( key ) );
        }

        internal void ReadStructCollection< T >( StorageKey key, ICollection< T > values ) where T: struct, ISerializableValue {
            BinaryConverter.FillStructCollection( ReadEntry( key ), values );
        }

        // PRIVATE
        // --------------------------------------------------

        private void ReadHeader() {

            // Reads the 8-byte root offset, for example 24, then jumps there and reads the root
            // block.
            stream.Position = 0;

            Byte[] headerBytes = new Byte[ HeaderSize ];
            stream.Read( headerBytes, 0, 8 );
            Int64 rootPosition = BinaryConverter.ReadValue< Int64 >( headerBytes );

            stream.Position = rootPosition;
            // After this the stream sits just past the root block, which is where Finish put the
            // index.
            rootData = ReadBlock();
        }

        private void ReadIndex() {
            // Depends on the position left by ReadHeader, so ReadIndex must run after it.
            offsets = BinaryMapCodec.ReadLongMap( ReadBlock() );
        }

        private Byte[] ReadEntry( StorageKey key ) {
            // Each read seeks first, so entries can be read in any order and more than once.
            stream.Position = offsets[ key ];
            return ReadBlock();
        }

        private Byte[] ReadBlock() {

            Byte[] lengthBytes = new Byte[4];
            stream.Read( lengthBytes, 0, lengthBytes.Length );

            Int32 length = BinaryConverter.ReadValue< Int32 >( lengthBytes );
            // A negative length, or one larger than the bytes left in the file, means the data is
            // corrupt or is not an archive, and it fails here instead of allocating a huge buffer.
            if( length < 0 || length > stream.Length - stream.Position ) {
                throw new InvalidDataException( "Block length exceeds the archive size." );
            }
            // When compression is on, the length is the compressed size; the decompressed result
            // may be longer.
            Byte[] data = new Byte[length];
            stream.Read( data, 0, length );

            if( compressed ) {
                data = Decompress( data );
            }
            
            return data;
        }

        private void InitializeWrite() {
            // Reserves the header slot, which stays unset until WriteHeader fills it in Finish.
            stream.SetLength( 8 );
            writePosition = 8;
        }

        private void WriteHeader() {
            stream.Position = 0;
            // Called only from Finish, before the root block is written, so writePosition at this
            // point is the root block's offset.
            stream.Write( BinaryConverter.Int64ToBytes( writePosition ), 0, 8 );
        }

        private void WriteBlock( Byte[] data ) {

            if( compressed ) {
                // Compresses first so that the length prefix records the number of bytes actually
                // stored.
                data = Compress( data );
            }
            
            // Keeps stream.Length equal to the new writePosition. For example, a 12-byte payload
            // at offset 8 takes 4 + 12 = 16 bytes and leaves writePosition at 24.
            stream.SetLength( stream.Length + data.Length + 4 );
            stream.Position = writePosition;
            stream.Write( BinaryConverter.Int32ToBytes( data.Length ), 0, 4 );
            stream.Write( data, 0, data.Length );
            writePosition += data.Length + 4;
        }

        private void WriteIndex() {
            // The index is written as an ordinary block, so it is also compressed and
            // length-prefixed when compression is on.
            WriteBlock( BinaryMapCodec.WriteLongMap( offsets ).ToArray() );
        }

        private Byte[] Compress( Byte[] data ) {

            MemoryStream input = new MemoryStream( data );
            MemoryStream output = new MemoryStream();
            GZipStream gzip = new GZipStream( output, CompressionMode.Compress );
            input.CopyTo( gzip );
            // Closing the GZipStream flushes the final compressed bytes and the GZip trailer into
            // output; MemoryStream.ToArray still works after the stream is closed.
            gzip.Close();

            return output.ToArray();
        }

        private Byte[] Decompress( Byte[] data ) {

            GZipStream gzip = new GZipStream( new MemoryStream( data ), CompressionMode.Decompress );
            MemoryStream output = new MemoryStream();
            // Decompresses the whole block into memory, so the result's size is bounded only by
            // the data itself.
            gzip.CopyTo( output );
            gzip.Close();

            return output.ToArray();
        }
    }
}
