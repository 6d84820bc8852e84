/*
 * Stores and retrieves files in a database's GridFS store: images are encoded to a stream before
 * upload and decoded after download, raw bytes go through the same upload path, and files can be
 * deleted. Every operation opens its database through MongoHelper.GetDatabase2 and finds files by
 * the string form of the ObjectId that an upload returned, so that id is the only link between a
 * saved file and later loads or deletes. Failures in the database steps reach callers as
 * MongoServerException.
 */
using System;
using System.IO;
using System.Linq;
using MongoDB.Bson;
using MongoDB.Driver;
using MongoDB.Driver.Builders;
using MongoDB.Driver.GridFS;
using System.Drawing;
using System.Drawing.Imaging;

internal static class ImageStorage {

	/// <summary>
	/// Loads an image from the GridFS database by its file id.
	/// </summary>
	/// <param name="id">The file id.</param>
	/// <param name="connectionString">The connection string of the server with GridFS database.</param>
	/// <param name="databaseName">The name of the database that the given file is stored in.</param>
	/// <returns>An Image instance.</returns>
	public static System.Drawing.Image LoadImage( string id, string connectionString, string databaseName ) {
		// A MongoServerException, which GetFileInfo already produces, passes through unchanged;
		// any other failure, such as an unreadable image, is wrapped in one.
		try {
			var file = GetFileInfo( id, connectionString, databaseName );
			Image result;
			using( var stream = file.OpenRead() ) {
				// The image keeps reading from its source stream, so it gets an in-memory copy
				// that stays open for the image's lifetime.
				var buffer = new MemoryStream();
				CopyStream( stream, buffer );
				buffer.Position = 0;
				result = Image.FromStream( buffer );
			}
			return result;
		} catch(MongoServerException) {
			throw;
		} catch(System.Exception ex) {
			throw new MongoServerException(ex);
		}
	}

	/// <summary>
	/// Loads the bytes.
	/// </summary>
	/// <param name="id">The id.</param>
	/// <param name="connectionString">The connection string.</param>
	/// <param name="databaseName">Name of the database.</param>
	/// <returns>The deserialized byte array.</returns>
	public static byte[] LoadBytes( string id, string connectionString, string databaseName )
	{
		try {
			var file = GetFileInfo( id, connectionString, databaseName );
			byte[] result;
			using( var stream = file.OpenRead() ) {
				// The target is sized to the stored file length up front and cannot grow, and
				// ToArray returns exactly that many bytes.
				using (MemoryStream target = new MemoryStream(new byte[file.Length], true)) {
					CopyStream(stream, target);
					result = target.ToArray();
				}
			}
			return result;
		} catch(MongoServerException) {
			throw;
		} catch(System.Exception ex) {
			throw new MongoServerException(ex);
		}
	}

	/// <summary>
	/// Saves the image.
	/// </summary>
	/// <param name="image">The image to be serialized.</param>
	/// <param name="fileName">Name of the file.</param>
	/// <param name="format">The format.</param>
	/// <param name="connectionString">The connection string.</param>
	/// <param name="databaseName">Name of the database.</param>
	/// <returns>The id of the file.</returns>
	/// <exception cref="MongoServerException">File could not be written to GridFS database.</exception>
	public static string SaveImage( Image image, String fileName, ImageFormat format, String connectionString, String databaseName )
	{
		// Only the extension is replaced: if the format's extension is ".png", "scan.tif" is
		// stored as "scan.png", and "scan" also becomes "scan.png".
		String finalName = Path.ChangeExtension( fileName, ImageFormats.GetFileExtension( format ) );
		String result;
		using( MemoryStream ms = new MemoryStream() ) {
			image.Save( ms, format );
			// Save leaves the position at the end of the written data; rewinding lets the upload
			// read the encoded image from its first byte.
			ms.Position = 0;
			result = StoreStream( ms, finalName, connectionString, databaseName );
		}
		return result;
	}

	/// <summary>
	/// Saves the bytes to a stream 
	/// </summary>
	/// <param name="data">The data to be written to the db</param>
	/// <param name="fileName">Name for the file in the stream.</param>
	/// <param name="connectionString">The connection string.</param>
	/// <param name="databaseName">Name of the database.</param>
	/// <returns>The id of the file.</returns>
	public static string StoreBytes( Byte[] data, String fileName, String connectionString, String databaseName )
	{
		String result;

		// The stream wraps the given array and starts at position zero, so the upload reads the
		// whole array.
		using( MemoryStream ms = new MemoryStream( data ) ) {
			result = StoreStream( ms, fileName, connectionString, databaseName );
		}
		return result;
	}

	/// <summary>
	/// Saves the is underlying stream of bytes.
	/// </summary>
	/// <param name="data">The data.</param>
	/// <param name="fileName">Name of the file.</param>
	/// <param name="connectionString">The connection string.</param>
	/// <param name="databaseName">Name of the database.</param>
	/// <returns>The id of the file.</returns>
	/// <exception cref="MongoServerException">File could not be written to GridFS database.</exception>
	public static string StoreStream( Stream data, String fileName, String connectionString, String databaseName )
	{
		try {
			MongoDatabase db = GetDatabase( connectionString, databaseName );
			MongoGridFSFileInfo file = db.GridFS.Upload( data, fileName );
			// The returned text is the file id that GetFileInfo later parses back into an ObjectId
			// for LoadImage, LoadBytes and DeleteFile.
			return file.Id.ToString();
		} catch(System.Exception ex) {
			throw new MongoServerException( ex );
		}
	}


	private static MongoGridFSFileInfo GetFileInfo( String id, String connectionString, String databaseName )
	{
		try {
			MongoDatabase db = GetDatabase( connectionString, databaseName );
			// A string that is not a valid ObjectId makes Parse throw, which is reported as
			// MongoServerException like any other failure here.
			ObjectId objId = ObjectId.Parse( id );
			MongoGridFSFileInfo file = db.GridFS.FindOne( Query.EQ( "_id", objId ) );
			return file;
		} catch(System.Exception ex) {
			throw new MongoServerException( ex );
		}
	}

	private static MongoDatabase GetDatabase( String connectionString, String databaseName )
	{
		return MongoHelper.GetDatabase2( connectionString, databaseName );
	}

	private static void CopyStream( Stream input, Stream output )
	{
		// Copies in chunks of up to 8192 bytes until Read returns 0; for example, reads of 8192,
		// 8192 and 3616 bytes move a 20000-byte file.
		byte[] buffer = new byte[8192];
		int count = input.Read( buffer, 0, buffer.Length );
		while(count > 0) {
			output.Write( buffer, 0, count );
			count = input.Read( buffer, 0, buffer.Length );
		}
	}

	/// <summary>
	/// Deletes the sample.
	/// </summary>
	/// <param name="id">The identifier of the sample.</param>
	/// <param name="connectionString">Connection String of the server.</param>
	/// <param name="databaseName">Name of the database.</param>
	public static void DeleteFile( String id, String connectionString, String databaseName )
	{
		try {
			// The file is looked up by id first and then removed; failure in either step is
			// wrapped in MongoServerException.
			GetFileInfo( id, connectionString, databaseName ).Delete();
		} catch(System.Exception ex) {
			throw new MongoServerException( ex );
		}
	}
}
