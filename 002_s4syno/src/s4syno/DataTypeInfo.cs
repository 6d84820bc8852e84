/*
 * Holds a data type's name, version and description and maps them to a MongoDB BSON document. The
 * required discriminator "DataType" is written with each document, and unknown elements are
 * ignored when reading. All setters are private, so in code the values are set only by the
 * constructor. ToString gives a short label built from the name and version.
 */
using MongoDB.Bson;
using MongoDB.Bson.Serialization.Attributes;
using MongoDB.Driver;
using MongoDB.Driver.Builders;
using s4ut;
using System;
using System.Diagnostics;

namespace s4syno
{
    /// <summary>
    /// The required discriminator stores the type tag even where it would otherwise be omitted,
    /// which lets documents from a shared collection be told apart on read.
    /// </summary>
    [BsonDiscriminator("DataType", Required = true)]
    [BsonIgnoreExtraElements()]
    public class DataTypeInfo : s4sy.DataTypeBase
    {
        /// <summary>
        /// No argument is checked here, so null or blank values are stored as given.
        /// </summary>
        public DataTypeInfo(string name, string version, string description)
        {
            this.Description = description;
            this.Version = version;
            this.Name = name;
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
        private string description;
#pragma warning disable 1591 // Xml Documentation
        [BsonElement("Description")]
        public string Description
        {
            get
            {
                return this.description;
            }
            private set
            {
                this.description = value;
            }
        }
#pragma warning restore 1591 // Xml Documentation

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string version;
#pragma warning disable 1591 // Xml Documentation
        [BsonElement("Version")]
        public string Version
        {
            get
            {
                return this.version;
            }
            private set
            {
                this.version = value;
            }
        }
#pragma warning restore 1591 // Xml Documentation

        /// <summary>
        /// Example: Name "Mesh" and Version "2" give "Mesh (2)". Interpolation turns null into an
        /// empty string, so a null Name gives " (2)".
        /// </summary>
        public override string ToString()
        {
            return $"{this.Name} ({this.Version})";
        }

    }
}
