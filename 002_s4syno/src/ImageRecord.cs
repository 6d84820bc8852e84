/*
 * Keeps an image's metadata in a BSON document, while the pixel data lives as a separate file that
 * DataFileReference points to, together with the connection string and database name used to reach
 * it. The main constructor validates its input and takes size, ratio and format from an image
 * already in memory. A record read back from the database carries only the stored fields, and its
 * Image property loads the picture on first access through the _readImage delegate, which defaults
 * to ImageStorage.LoadImage.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using MongoDB.Bson.Serialization.Attributes;

/// <summary>
/// Meta data about an image file.
/// </summary>
[BsonDiscriminator( "Image", Required = true )]
[BsonIgnoreExtraElements]
internal class ImageRecord : ImageRecordBase, System.IDisposable
{
	/// <summary>
	/// Initializes a new instance of the <see cref="ImageRecord" /> class for deserialization.
	/// </summary>
	public ImageRecord( )	
	{
		// Records created by the serializer start without an image, so the loader must be in place
		// before Image is first read.
		_readImage = ImageStorage.LoadImage;
	}

    /// <summary>
    /// Initializes a new instance of the <see cref="ImageRecord" /> class.
    /// </summary>
    /// <param name="image">The image.</param>
    /// <param name="format">Image format</param>
    /// <param name="name">Name of the file.</param>
    /// <param name="flags">Annotations flags the deserialized object has to include.</param>
    /// <param name="connectionString">Connection String to be used for the object db.</param>
    /// <param name="dbName">DB name to be used to save the image</param>
    /// <param name="fileData">The function to get data from the file by its id. Parameters: id, connection string, database name.</param>
    /// <exception cref="ArgumentNullException">If <paramref name="image" />, 
    /// <paramref name="format" />, or <paramref name="flags" />  is null.</exception>
    /// <exception cref="ArgumentException">If <paramref name="name" /> is empty or white space.</exception>
    internal ImageRecord(Image image, ImageFormat format, string name, IEnumerable<string> flags, string connectionString, string dbName, Func<string, string, string, Image> fileData = null)
    {
        // A caller-supplied loader replaces the default; it receives id, connection string and
        // database name in that order.
        this._readImage = fileData ?? new Func<string, string, string, Image>(ImageStorage.LoadImage);
        // The three strings are checked before the objects, so a call with both a blank name and a
        // null image reports the name.
        this.Name = ThrowIfNullOrWhitespace(name, "name");
        this.ConnectionString = ThrowIfNullOrWhitespace(connectionString, "connectionString");
        this.DatabaseName = ThrowIfNullOrWhitespace(dbName, "databaseName");

        ArgumentGuard.NotNull(image, "image");
        ArgumentGuard.NotNull(format, "format");
        ArgumentGuard.NotNull(flags, "flags");
        
        FileFormat = format;
        // The ImageFormat object is kept in FileFormat, but only its name from ImageFormats goes
        // into the stored document.
        this.Format = ImageFormats.GetFormatName(format);

        // The image must be assigned before Width and Height are read below; otherwise the Image
        // getter would find no image and call the loader with a DataFileReference that is still
        // unset.
        Image = image;

        this.Flags = flags;
        this.Width = this.Image.Width;
        this.Height = this.Image.Height;
        // Casting before dividing keeps the fraction: 1920 by 1080 gives about 1.778 instead of
        // the integer 1.
        this.AspectRatio = (float)Width / Height;
    }

    /// <summary>
    /// [Overload for the de-/serialization methods; Unit Test only]
    /// </summary>
    /// <param name="dataFileReference">The data file reference.</param>
    /// <param name="name">Name of the file.</param>
    /// <param name="format">Format of the image.</param>
    /// <param name="flags">Annotation flags.</param>
    /// <param name="connectionString">Connection string of the object db.</param>
    /// <param name="databaseName">Name of the database.</param>
    [Obsolete("Unit test access!")]
    internal ImageRecord(string dataFileReference, string name, string format, IEnumerable<string> flags, string connectionString, string databaseName)
    {
        this._readImage = ImageStorage.LoadImage;
        this.DataFileReference = dataFileReference;
        this.Name = name;
        this.Format = format;
        this.Flags = flags;
        this.ConnectionString = connectionString;
        this.DatabaseName = databaseName;
    }

	/// <summary>
	/// Gets the name of the image.
	/// </summary>
	/// <value>
	/// A file name.
	/// </value>
	[BsonElement("Name")]
	public string Name {
		get; private set;
	}

	/// <summary>
	/// Gets the width of the image.
	/// </summary>
	/// <value>
	/// The width in pixel.
	/// </value>
	[BsonElement("Width")]
	public int Width {
		get; private set;
	}

	/// <summary>
	/// Gets the height of the image.
	/// </summary>
	/// <value>
	/// The height in pixel.
	/// </value>
	[BsonElement("Height")]
	public int Height {
		get; private set;
	}

	/// <summary>
	/// Gets the ratio of the image computed by width divided by height.
	/// </summary>
	/// <value>
	/// Width divided by Height.
	/// </value>
	[BsonElement("Ratio")]
	public float AspectRatio {
		get; private set;
	}

	/// <summary>
	/// Gets the format of the image.
	/// </summary>
	/// <value>
	/// Some valid subset of formats from System.Drawing.Imaging.ImageFormat.
	/// </value>
	[BsonElement("Format")]
	public string Format {
		get; private set;
	}

	/// <summary>
	/// Gets the annotation flags of the image.
	/// </summary>
	/// <value>
	/// The list of flags.
	/// </value>
	[BsonElement("Flags")]
	public new IEnumerable<string> Flags {
		// The new modifier hides the base class member of the same name, so code holding the
		// record as its base type reads that member instead of this list.
		get; private set;
	}

	/// <summary>
	/// Gets the actual image.
	/// </summary>
	/// <value>
	/// An image instance lazy loaded from the database.
	/// </value>
	[BsonIgnore]
	public Image Image {
		get {
			// Only the first read loads from the database; the result is cached in _image, so
			// later reads return the same instance without another round trip.
			if(_image == null) {
				this.FetchImage();
			}
			return _image; }
		private set {
			_image = value;
        }
	}

    private Image _image;

    /// <summary>
    /// Unit test only!
    /// </summary>
    /// <value>
    /// The function reading the image by id, connection string and database name.
    /// </value>
    [Obsolete("Unit test access only!")]
    internal Func<string, string, string, Image> _readImage
    {
        get;
        set;
    }

    /// <summary>
    /// Gets the format of the image.
    /// </summary>
    /// <value>
    /// Some valid subset of formats from System.Drawing.Imaging.ImageFormat.
    /// </value>
    [BsonIgnore]
    public ImageFormat FileFormat
    {
		// Marked BsonIgnore and set only by the main constructor, so records read back from the
		// database carry the format only as the Format string.
		get;
		private set;
	}

	/// <summary>
	/// Gets or sets the data file reference.
	/// </summary>
	/// <value>
	/// The data file reference.
	/// </value>
	[BsonElement("DataFileReference")]
	public string DataFileReference {
		// The GridFS file id handed to the loader; for the default loader it must be the string
		// form of an ObjectId.
		get;
		set;
	}

    /// <summary>
    /// Gets or sets the connection string that GridFS to find the file associated with this object file
    /// </summary>
    /// <value>
    /// The connection string.
    /// </value>
    [BsonElement("ConnectionString")]
    [BsonIgnoreIfNull]
    [BsonIgnoreIfDefault]
    internal string ConnectionString
    {
        // Null values are left out of the stored document, so a record saved without a connection
        // string reads back with none.
        get;
        set;
    }

    /// <summary>
    /// Gets or sets the name of the database that holds the file associated with this object file
    /// </summary>
    /// <value>
    /// The name of database.
    /// </value>
    [BsonElement("DatabaseName")]
    [BsonIgnoreIfNull]
    [BsonIgnoreIfDefault]
    internal string DatabaseName
    {
        get;
        set;
    }

    /// <summary>
    /// Releases unmanaged and - optionally - managed resources.
    /// </summary>
    public void Dispose() {
		// Reads the field, not the Image property, so disposing a record whose image was never
		// loaded does not trigger a database read.
		if(_image == null) {
			return;
		}
		_image.Dispose();
	}

	private void FetchImage( ) {
		// Errors from the default loader surface here as MongoServerException.
		this.Image = this._readImage( this.DataFileReference, this.ConnectionString, this.DatabaseName );
	}

    /// <summary>
    /// Null raises ArgumentNullException, empty or white-space text raises ArgumentException naming
    /// the field, and valid text is returned untrimmed.
    /// </summary>
    private static string ThrowIfNullOrWhitespace(string text, string objectName)
    {
        if (text == null)
        {
            throw new ArgumentNullException();
        }
        if (string.IsNullOrWhiteSpace(text))
        {
            throw new ArgumentException(string.Format("Whitespace only is not a valid {0}.", objectName));
        }
        return text;
    }
}
