/*
 * Package record stored in MongoDB. Its Name, Description, Version and Creator are kept as raw
 * fields and read back through a locale lookup. SetLocale chooses the locale. GetLocalizedValue
 * looks that locale up in Translations, which maps a locale to key/text pairs, and otherwise calls
 * the raw-field getter in fallbackResolvers. The Manifest is not stored in the record; it is
 * loaded lazily from GridFS using DataFileReference, ConnectionString and DatabaseName, then
 * binary-deserialized.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using MongoDB.Bson.Serialization.Attributes;
using s4lo;
using s4sy;
using s4ut;

namespace s4syno
{
	[BsonDiscriminator("Item", Required = true)]
	[BsonIgnoreExtraElements]
	public class PackageInfo : IRecord
	{
		private const string DefaultApiVersion = "1.0";
		/// <summary>
		/// Maps each of the four localizable keys to a getter of its raw field; any other key falls
		/// back to the key text itself.
		/// </summary>
		private readonly ResolverDictionary<string, Func<string>> fallbackResolvers;
		/// <summary>
		/// The raw field, not the BsonIgnore property, is what gets stored under this element name;
		/// the same holds for description, name and version.
		/// </summary>
		[BsonElement("Creator")]
		private string creator;
		private ISaveableEntity manifest;
		[BsonElement("Description")]
		private string description;
		/// <summary>
		/// Starts empty, and an empty locale finds no translation, so until SetLocale is called the
		/// getters return raw values.
		/// </summary>
		private string currentLocale;
		[BsonElement("Name")]
		private string name;
		[BsonElement("Version")]
		private string version;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private IDictionary<string, IDictionary<string, string>> translations;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private DateTime localImportDate;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private IEnumerable<EntityBase> dependencies;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string id;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private IEnumerable<string> tags;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private DataTypeBase dataType;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string apiVersionInfo;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private IDictionary<string, string> flags;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private IEnumerable<IPackageImage> images;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string dataFileReference;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string connectionString;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string databaseName;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string internalId;

		/// <summary>
		/// Sets the defaults that every other constructor chains to, so collections start empty
		/// rather than null and the fallback getters are wired up.
		/// </summary>
		private PackageInfo()
		{
			ApiVersionInfo = DefaultApiVersion;
			currentLocale = string.Empty;
			Tags = new string[0];
			Flags = new Dictionary<string, string>();
			Translations = new Dictionary<string, IDictionary<string, string>>();
			Images = new ImageRecord[0];
			var resolvers = new ResolverDictionary<string, Func<string>>();
			resolvers.Add("Name", GetRawName);
			resolvers.Add("Description", GetRawDescription);
			resolvers.Add("Version", GetRawVersion);
			resolvers.Add("Creator", GetRawCreator);
			fallbackResolvers = resolvers;
		}

		internal PackageInfo(string connectionString, string databaseName) : this()
		{
			if (connectionString == null) throw new ArgumentNullException("connectionString");
			if (databaseName == null) throw new ArgumentNullException("databaseName");

			ConnectionString = connectionString;
			DatabaseName = databaseName;
		}

		internal PackageInfo(string id, string name, string description, DataTypeBase dataType, ISaveableEntity manifest, string creator, DateTime localImportDate,
			IEnumerable<string> tags, IEnumerable<EntityBase> dependencies, string version, IDictionary<string, string> flags,
			IEnumerable<IPackageImage> images, string connectionString, string databaseName,
			IDictionary<string, IDictionary<string, string>> translations = null) : this(connectionString, databaseName)
		{
			Id = id;
			Name = name;
			Description = description;
			DataType = dataType;
			Creator = creator;
			LocalImportDate = localImportDate;
			Tags = tags;
			Version = version;
			Flags = flags;
			Manifest = manifest;
			Dependencies = dependencies;
			Images = images;
			// A null argument keeps the empty dictionary set by the base constructor.
			if (translations != null) Translations = translations;
		}

		[BsonElement("Translations")] public IDictionary<string, IDictionary<string, string>> Translations
		{
			get => translations;
			set => translations = value;
		}

		[BsonElement("LocalImportDate")] public DateTime LocalImportDate
		{
			get => localImportDate;
			set => localImportDate = value;
		}

		[BsonIgnore]
		public string Creator
		{
			// The setter writes the raw value but the getter reads through the current locale, so
			// what is read back can differ from what was set.
			get { return GetLocalizedValue("Creator", currentLocale); }
			set => creator = value;
		}

		[BsonIgnore]
		public ISaveableEntity Manifest
		{
			get
			{
				// Loaded on first read only while the field is null; assigning a value skips the
				// load.
				if (manifest == null) LoadManifest();
				return manifest;
			}
			set => manifest = value;
		}

		[BsonElement("Dependencies")] public IEnumerable<EntityBase> Dependencies
		{
			get => dependencies;
			set => dependencies = value;
		}

		[BsonIgnore]
		public string Description
		{
			get { return GetLocalizedValue("Description", currentLocale); }
			set => description = value;
		}

		[BsonId] public string Id
		{
			get => id;
			set => id = value;
		}

		[BsonIgnore]
		public string Name
		{
			get { return GetLocalizedValue("Name", currentLocale); }
			set => name = value;
		}

		[BsonElement("Tags")] public IEnumerable<string> Tags
		{
			get => tags;
			set => tags = value;
		}

		[BsonElement("DataType")]
		[BsonIgnoreIfNull]
		[BsonIgnoreIfDefault]
		public DataTypeBase DataType
		{
			get => dataType;
			set => dataType = value;
		}

		[BsonIgnore]
		public string Version
		{
			get { return GetLocalizedValue("Version", currentLocale); }
			set => version = value;
		}

		[BsonElement("ApiVersionInfo")] public string ApiVersionInfo
		{
			get => apiVersionInfo;
			private set => apiVersionInfo = value;
		}

		[BsonElement("Flags")] public IDictionary<string, string> Flags
		{
			get => flags;
			set => flags = value;
		}

		[BsonElement("Images")] public IEnumerable<IPackageImage> Images
		{
			get => images;
			set => images = value;
		}

		[BsonElement("DataFileReference")] public string DataFileReference
		{
			get => dataFileReference;
			set => dataFileReference = value;
		}

		/// <summary>
		/// Saved with the record so that a loaded instance can later fetch its manifest; left out
		/// of the document when null.
		/// </summary>
		[BsonElement("ConnectionString")]
		[BsonIgnoreIfNull]
		[BsonIgnoreIfDefault]
		internal string ConnectionString
		{
			get => connectionString;
			set => connectionString = value;
		}

		[BsonElement("DatabaseName")]
		[BsonIgnoreIfNull]
		[BsonIgnoreIfDefault]
		internal string DatabaseName
		{
			get => databaseName;
			set => databaseName = value;
		}

		public void SetLocale(string locale)
		{
			currentLocale = locale;
		}

		/// <summary>
		/// With Translations {"de": {"Name": "Paket"}} and locale "de-AT", Name resolves through
		/// the "de" entry to "Paket", while Version, which is absent there, falls back to the raw
		/// version.
		/// </summary>
		public string GetLocalizedValue(string key, string locale)
		{
			var localized = GetTranslations(locale);
			return localized.ContainsKey(key) ? localized[key] : GetDefaultValue(key);
		}

		public override string ToString()
		{
			// Creator and Name are lower-cased, so both must be non-null; Name "Tools", Creator
			// "Team" and Version "2.1" give "Tools 2.1 (team.tools.2.1)".
			var fullName =  $"{Creator.ToLower()}.{Name.ToLower()}.{Version}";
			return $"{Name} {Version} ({fullName})";
		}

		[Obsolete]
		[BsonElement("InternalId")]
		internal string InternalId
		{
			get => internalId;
			set => internalId = value;
		}

		private IDictionary<string, string> GetTranslations(string locale)
		{
			// en-US always uses the raw values, even when Translations has an en-US entry.
			if (locale == "en-US") return new Dictionary<string, string>();
			if (Translations.ContainsKey(locale)) return Translations[locale];
			// Falls back to the language part before the first hyphen, then to the first stored
			// key starting with it, so "pt-BR" with only "pt-PT" stored uses "pt-PT".
			var languagePrefix = locale.Split('-').First();
			if (languagePrefix.Length == 0) return new Dictionary<string, string>();
			if (Translations.ContainsKey(languagePrefix)) return Translations[languagePrefix];
			var key = Translations.Keys.FirstOrDefault(k => k.StartsWith(languagePrefix));
			return string.IsNullOrEmpty(key) ? new Dictionary<string, string>() : Translations[key];
		}

		private void LoadManifest()
		{
			// DataFileReference, ConnectionString and DatabaseName must be set before the first
			// Manifest read.
			var data = GridFsStorage.LoadFileBytes(DataFileReference, ConnectionString, DatabaseName);
			manifest = BinarySerializer.Deserialize<ISaveableEntity>(data);
		}

		private string GetDefaultValue(string key)
		{
			if (fallbackResolvers.ContainsKey(key)) return fallbackResolvers[key].Invoke();
			// An unknown key returns itself, so GetLocalizedValue("Foo", ...) gives "Foo" when no
			// translation has that key.
			return key;
		}

		private string GetRawName()
		{
			return name;
		}

		private string GetRawDescription()
		{
			return description;
		}

		private string GetRawVersion()
		{
			return version;
		}

		private string GetRawCreator()
		{
			return creator;
		}
	}
}
