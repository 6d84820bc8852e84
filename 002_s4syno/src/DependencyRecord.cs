/*
 * Describes a dependency on one collection of one database by an id and the two names, and
 * persists it as a BSON document. The constructor is the only code here that sets the three
 * values, and it refuses null, empty or white-space input, so a record built through it holds
 * three non-blank strings. The discriminator is required, so it is written into every stored
 * document, and unknown elements are skipped when reading.
 */
using MongoDB.Bson.Serialization.Attributes;

/// <summary>
/// Dependency on a collection of a database.
/// </summary>
[BsonDiscriminator( "Dependency", Required = true )]
[BsonIgnoreExtraElements]
public class DependencyRecord : DependencyBase
{
	/// <summary>
	/// Initializes a new instance of the <see cref="DependencyRecord" /> class.
	/// </summary>
	/// <param name="id">Identifier of the repository.</param>
	/// <param name="collectionName">Name of the repository's collection.</param>
	/// <param name="databaseName">Name of the repository's database.</param>
	/// <exception cref="T:System.ArgumentException">If <paramref name="id"/>, <paramref name="collectionName"/> or <paramref name="databaseName"/> is empty or white space.</exception>
	/// <exception cref="T:System.ArgumentNullException">If <paramref name="id"/>, <paramref name="collectionName"/> or <paramref name="databaseName"/> is null.</exception>
	public DependencyRecord( string id, string collectionName, string databaseName ) {
		Id = ThrowIfNullOrWhitespace(id, "id");
		Collection = ThrowIfNullOrWhitespace(collectionName, "collection name");
		Database = ThrowIfNullOrWhitespace(databaseName, "database name");
	}


	/// <summary>
	/// Gets or sets the identifier of the repository.
	/// </summary>
	/// <value>
	/// Unique name of the repository dependency.
	/// </value>
	[BsonElement("Id")]
	public string Id {
		get; private set;
	}

	/// <summary>
	/// Gets or sets the name of the collection.
	/// </summary>
	/// <value>
	/// A name.
	/// </value>
	[BsonElement("Collection")]
	public string Collection {
		get; private set;
	}

	/// <summary>
	/// Gets or sets the name of the database.
	/// </summary>
	/// <value>
	/// A name.
	/// </value>
	[BsonElement("Database")]
	public string Database {
		get; private set;
	}

	private static string ThrowIfNullOrWhitespace(string text, string objectName)
	{
		if (text == null)
		{
			throw new System.ArgumentNullException();
		}
		if (string.IsNullOrWhiteSpace(text))
		{
			// The message uses the caller's label, e.g. an input of "   " for the database gives
			// "Whitespace only is not a valid database name.".
			throw new System.ArgumentException(string.Format("Whitespace only is not a valid {0}.", objectName));
		}
		// Text is returned untrimmed, so " orders " is stored with its surrounding spaces.
		return text;
	}
}
