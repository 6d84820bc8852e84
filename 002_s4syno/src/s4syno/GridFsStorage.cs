/*
 * Stores images and byte arrays in MongoDB GridFS and fetches or deletes them by the string form
 * of the file's ObjectId. The save methods write the data into a MemoryStream and hand it to
 * StoreStream, which uploads it and returns the id. The load methods find the file with FindFile
 * and copy its GridFS stream into memory with CopyStream. Each call opens its database through
 * MongoConnection.GetDatabase2 from the given connection string and database name, and no
 * connection is kept between calls. Failures reach callers as MongoServerException wrapping the
 * cause.
 */
using MongoDB.Bson;
using MongoDB.Driver;
using MongoDB.Driver.Builders;
using MongoDB.Driver.GridFS;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

namespace s4syno
{
    internal static class GridFsStorage
    {

        /// <summary>
        /// The database stream is closed before the image is returned; the image reads from an
        /// in-memory copy that stays open for the image's lifetime.
        /// </summary>
        public static Image LoadImage(string id, string connectionString, string databaseName)
        {
            try
            {
                var file = GridFsStorage.FindFile(id, connectionString, databaseName);

                Image sr;
                using (var stream = file.OpenRead())
                {
                    // This MemoryStream is deliberately not disposed, because the returned Image
                    // still reads from it.
                    var memory = new MemoryStream();
                    GridFsStorage.CopyStream(stream, memory);
                    // Rewinds after the copy; without it FromStream would start at the end and
                    // find no image data.
                    memory.Position = 0;
                    sr = Image.FromStream(memory);
                }

                return sr;
            }
            catch (Exception e) when (!(e is MongoServerException))
            {
                // Reached only for exceptions that are not already MongoServerException, such as
                // those from copying or from an unreadable image. FindFile's own wrapped
                // exceptions pass through unchanged.
                throw new MongoServerException(e);
            }
        }

        public static byte[] LoadFileBytes(string id, string connectionString, string databaseName)
        {
            try
            {
                var file = GridFsStorage.FindFile(id, connectionString, databaseName);

                byte[] bytes;                
                using (var stream = file.OpenRead())
                {
                    // The buffer is sized to the stored file length and the stream is not
                    // expandable, so writing more than file.Length bytes into it would throw.
                    using (var array = new MemoryStream(new Byte[file.Length], true))
                    {
                        GridFsStorage.CopyStream(stream, array);
                        bytes = array.ToArray();
                    }
                }
                return bytes;
            }
            catch (Exception e) when (!(e is MongoServerException))
            {
                throw new MongoServerException(e);
            }
        }

        public static string SaveImage(Image image, string name, ImageFormat format, string connectionString, string databaseName)
        {
            // Replaces any extension on name, or adds one if it has none, so the stored file name
            // matches the format the image is saved in.
            var fileName = Path.ChangeExtension(name, s4sy.MimeTypes.GetFileExtension(format));
            string result;
            using (var stream = new MemoryStream())
            {
                image.Save(stream, format);
                // Rewinds so the upload reads the encoded image from its first byte rather than
                // from the end.
                stream.Position = 0;
                result = GridFsStorage.StoreStream(stream, fileName, connectionString, databaseName);
            }
            return result;
        }

        public static string SaveBytes(byte[] bytes, string name, string connectionString, string databaseName)
        {
            string result;
            using (var stream = new MemoryStream(bytes))
            {
                result = GridFsStorage.StoreStream(stream, name, connectionString, databaseName);
            }
            return result;
        }

        /// <summary>
        /// Uploads from the stream's current position. The returned id is the string form of the
        /// assigned ObjectId, which FindFile later parses back. Every exception is wrapped here,
        /// including a MongoServerException.
        /// </summary>
        public static string StoreStream(Stream stream, string name, string connectionString, string databaseName)
        {
            try
            {
                var database = GridFsStorage.GetDatabase(connectionString, databaseName);
                var fileInfo = database.GridFS.Upload(stream, name);
                var id = fileInfo.Id.ToString();

                return id;
            }
            catch (Exception e)
            {
                throw new MongoServerException(e);
            }
        }

        private static MongoGridFSFileInfo FindFile(string id, string connectionString, string databaseName)
        {
            try
            {
                var database = GridFsStorage.GetDatabase(connectionString, databaseName);

                // ObjectId.Parse throws for a string that is not a valid ObjectId, and that error
                // is wrapped as MongoServerException.
                var objectId = ObjectId.Parse(id);
                // When nothing matches, FindOne yields null. The caller then fails on the null
                // result inside its own try block and receives a MongoServerException.
                var file = database.GridFS.FindOne(Query.EQ("_id", objectId));
                return file;
            }
            catch (Exception e)
            {
                throw new MongoServerException(e);
            }
        }

        private static MongoDatabase GetDatabase(string connectionString, string databaseName)
        {
            return MongoConnection.GetDatabase2(connectionString, databaseName);
        }

        private static void CopyStream(Stream stream, Stream destination)
        {
            // Copies in 8192-byte chunks until Read returns 0. Only the count actually read is
            // written, so a short final chunk adds no padding.
            var buffer = new Byte[8192];
            var read = stream.Read(buffer, 0, buffer.Length);
            while (read > 0)
            {
                destination.Write(buffer, 0, read);
                read = stream.Read(buffer, 0, buffer.Length);
            }
        }

        public static void DeleteFile(string id, string connectionString, string databaseName)
        {
            try
            {
                // An exception from FindFile is already a MongoServerException, and the catch
                // below wraps it once more.
                var result = GridFsStorage.FindFile(id, connectionString, databaseName);
                result.Delete();
            }
            catch (Exception e)
            {
                throw new MongoServerException(e);
            }
        }
    }
}
