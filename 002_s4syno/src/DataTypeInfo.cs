/*
 * Holds the name, version and description of a data type and persists them as a BSON document with
 * a required discriminator, skipping unknown elements when read. The values are set once in the
 * constructor without any checks, and ToString joins name and version for display.
 */
using MongoDB.Bson.Serialization.Attributes;

/// <summary>
/// Description of a data type.
/// </summary>
[BsonDiscriminator( "DataType", Required = true )]
[BsonIgnoreExtraElements]
public class DataTypeInfo : DescriptorBase
{
	/// <summary>
	/// Initializes a new instance of the <see cref="DataTypeInfo" /> class.
	/// </summary>
	/// <param name="name">Name of the data type.</param>
	/// <param name="version">Version of the data type.</param>
	/// <param name="description">Description of the data type.</param>
	public DataTypeInfo( string name, string version, string description ) {
		Description = description;
		Version = version;
		Name = name;
	}

	/// <summary>
	/// Gets the name of the data type.
	/// </summary>
	/// <value>
	/// A name.
	/// </value>
	[BsonElement("Name")]
	public string Name {
		get; private set;
	}

	/// <summary>
	/// Gets the description of the data type.
	/// </summary>
	/// <value>
	/// A description.
	/// </value>
	[BsonElement("Description")]
	public string Description {
		get; private set;
	}

	/// <summary>
	/// Gets the version of the data type.
	/// </summary>
	/// <value>
	/// The version.
	/// </value>
	[BsonElement("Version")]
	public string Version {
		get; private set;
	}

	/// <summary>
	/// Returns a <see cref="System.String"/> that represents this instance.
	/// </summary>
	/// <returns>
	/// A <see cref="System.String"/> that represents this instance.
	/// </returns>
	public override string ToString()
	{
		// A null argument formats as empty text: Name "Image" with Version "2" gives "Image (2)",
		// with a null Version "Image ()"; Description is never shown.
		return string.Format( "{0} ({1})", Name, Version );
	}
}
