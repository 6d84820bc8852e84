/*
 * Describes one image kept in GridFS and stores its metadata as a BSON document tagged "Image":
 * name, pixel width and height, aspect ratio, format name, flags and the GridFS file reference.
 * The pixels are never serialized. Image is ignored by BSON and is filled in on first read by
 * calling ImageLoader with FileReference, ConnectionString and DatabaseName. The main constructor
 * takes an image already in memory, checks its arguments and derives size and ratio from it. It
 * does not set FileReference, which has a public setter. Dispose releases whichever image the
 * record currently holds, whether it was given or loaded.
 */
using MongoDB.Bson;
using MongoDB.Bson.Serialization.Attributes;
using MongoDB.Driver;
using MongoDB.Driver.Builders;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing.Imaging;

namespace s4syno
{
    using IImage = System.Drawing.Image;

    [BsonDiscriminator("Image", Required = true)]
    [BsonIgnoreExtraElements()]
    internal class ImageRecord : s4sy.IPackageImage, IDisposable
    {

        /// <summary>
        /// Null means no image has been given or loaded yet, and the Image getter uses that to
        /// decide whether to load.
        /// </summary>
        private IImage image;

        /// <summary>
        /// Only the loader is set. Image then loads from whatever FileReference, ConnectionString
        /// and DatabaseName are assigned later.
        /// </summary>
        public ImageRecord()
        {
            this.ImageLoader = GridFsStorage.LoadImage;
        }

        /// <summary>
        /// The loader is set before any argument check, and the GridFS loader is used when none is
        /// passed in.
        /// </summary>
        internal ImageRecord(IImage image, ImageFormat formatSpec, string name, IEnumerable<string> flags, string connectionString, string databaseName, Func<string, string, string, IImage> imageLoader = null)
        {
            this.ImageLoader = imageLoader ?? new Func<string, string, string, IImage>(GridFsStorage.LoadImage);

            s4ut.ArgumentChecks.NotNull(image, "image");
            s4ut.ArgumentChecks.NotNull(formatSpec, "format");
            s4ut.ArgumentChecks.NotNull(flags, "flags");

            this.Name = ImageRecord.RequireText(name, "name");
            this.ConnectionString = ImageRecord.RequireText(connectionString, "connectionString");
            this.DatabaseName = ImageRecord.RequireText(databaseName, "databaseName");

            // FileFormat exists only in memory; the serialized form keeps just the format name in
            // Format.
            this.FileFormat = formatSpec;

            this.Format = s4sy.MimeTypes.GetFormatName(formatSpec);

            // With the field set here, the Image getter never calls the loader for this instance.
            this.Image = image;

            this.Flags = flags;

            this.Width = this.Image.Width;
            this.Height = this.Image.Height;
            // The cast to float avoids integer division. Example: 1920 by 1080 gives 1.7777778,
            // not 1. A height of 0 gives infinity, or NaN when the width is also 0.
            this.Ratio = (float)this.Width / this.Height;
        }

        /// <summary>
        /// Skips every check. Width, Height and Ratio stay 0 and FileFormat stays null.
        /// </summary>
        [Obsolete("Unit test access!")]
        internal ImageRecord(string dataFileReference, string name, string format, IEnumerable<string> flags, string connectionString, string databaseName)
        {
            this.ImageLoader = GridFsStorage.LoadImage;
            this.FileReference = dataFileReference;
            this.Name = name;
            this.Format = format;
            this.Flags = flags;

            this.ConnectionString = connectionString;
            this.DatabaseName = databaseName;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string name;
#pragma warning disable 1591 // Xml Documentation
        [BsonElement("Name")]
        public string Name
        {
            get
            {
                return this.name;
            }
            private set
            {
                this.name = value;
            }
        }
#pragma warning restore 1591 // Xml Documentation

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int width;
#pragma warning disable 1591 // Xml Documentation
        [BsonElement("Width")]
        public int Width
        {
            get
            {
                return this.width;
            }
            private set
            {
                this.width = value;
            }
        }
#pragma warning restore 1591 // Xml Documentation

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int height;
#pragma warning disable 1591 // Xml Documentation
        [BsonElement("Height")]
        public int Height
        {
            get
            {
                return this.height;
            }
            private set
            {
                this.height = value;
            }
        }
#pragma warning restore 1591 // Xml Documentation

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private float ratio;
#pragma warning disable 1591 // Xml Documentation
        [BsonElement("Ratio")]
        public float Ratio
        {
            get
            {
                return this.ratio;
            }
            private set
            {
                this.ratio = value;
            }
        }
#pragma warning restore 1591 // Xml Documentation

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string format;
#pragma warning disable 1591 // Xml Documentation
        [BsonElement("Format")]
        public string Format
        {
            get
            {
                return this.format;
            }
            private set
            {
                this.format = value;
            }
        }
#pragma warning restore 1591 // Xml Documentation

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private IEnumerable<string> flags;
#pragma warning disable 1591 // Xml Documentation
        [BsonElement("Flags")]
        public IEnumerable<string> Flags
        {
            get
            {
                return this.flags;
            }
            private set
            {
                this.flags = value;
            }
        }
#pragma warning restore 1591 // Xml Documentation

        /// <summary>
        /// Loads on first read. If the loader returns null, the field stays null and every later
        /// read calls the loader again.
        /// </summary>
        [BsonIgnore]        
        public IImage Image
        {
            get
            {
                if (this.image == null)
                {
                    this.LoadImage();
                }
                return this.image;
            }
            private set
            {
                this.image = value;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Func<string, string, string, IImage> imageLoader;

        /// <summary>
        /// A new loader affects only loads that happen after the change; an image already held is
        /// kept.
        /// </summary>
        [Obsolete("Unit test access only!")]
        internal Func<string, string, string, IImage> ImageLoader
        {
            get
            {
                return this.imageLoader;
            }
            set
            {
                this.imageLoader = value;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ImageFormat fileFormat;

        [BsonIgnore]
        public ImageFormat FileFormat
        {
            get
            {
                return this.fileFormat;
            }
            private set
            {
                this.fileFormat = value;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string fileReference;
#pragma warning disable 1591 // Xml Documentation
        /// <summary>
        /// This id is passed to the loader as its first argument.
        /// </summary>
        [BsonElement("DataFileReference")]
        public string FileReference
        {
            get
            {
                return this.fileReference;
            }
            set
            {
                this.fileReference = value;
            }
        }
#pragma warning restore 1591 // Xml Documentation

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string connectionString;
#pragma warning disable 1591 // Xml Documentation
        /// <summary>
        /// With a null or default value, the element is left out of the stored document.
        /// </summary>
        [BsonElement("ConnectionString")]
        [BsonIgnoreIfNull()]
        [BsonIgnoreIfDefault()]
        internal string ConnectionString
        {
            get
            {
                return this.connectionString;
            }
            set
            {
                this.connectionString = value;
            }
        }
#pragma warning restore 1591 // Xml Documentation

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string databaseName;
#pragma warning disable 1591 // Xml Documentation
        /// <summary>
        /// Left out of the document when null or default, like ConnectionString.
        /// </summary>
        [BsonElement("DatabaseName")]
        [BsonIgnoreIfNull()]
        [BsonIgnoreIfDefault()]
        internal string DatabaseName
        {
            get
            {
                return this.databaseName;
            }
            set
            {
                this.databaseName = value;
            }
        }
#pragma warning restore 1591 // Xml Documentation

        /// <summary>
        /// Uses the field rather than the property, so disposing never triggers a load. The field
        /// is not cleared, so Image afterwards still returns the disposed image.
        /// </summary>
        public void Dispose()
        {
            this.image?.Dispose();
        }

        private void LoadImage()
        {
            this.image = this.ImageLoader(this.FileReference, this.ConnectionString, this.DatabaseName);
        }

        /// <summary>
        /// Null is tested first so it raises ArgumentNullException, not the whitespace message.
        /// Empty and whitespace-only strings throw ArgumentException naming the field.
        /// </summary>
        private static string RequireText(string value, string description)
        {
            if (value == null)
            {
                throw new ArgumentNullException();
            }
            if (string.IsNullOrWhiteSpace(value))
            {
                throw new ArgumentException($"Whitespace only is not a valid {description}.");
            }
            return value;
        }

    }
}
