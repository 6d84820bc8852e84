/*
 * Helpers for the MongoDB driver: class-map registration that can be repeated safely, combining
 * query lists, and case-insensitive literal substring matches on plain or translated fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using MongoDB.Bson;
using MongoDB.Bson.Serialization;
using MongoDB.Driver;
using MongoDB.Driver.Builders;

namespace s4syno
{
	public static class MongoExtensions
	{
		public static void EnsureClassMap<T>()
		{
			// Registering a type that is already mapped makes the driver throw, so repeat calls
			// return here.
			if (BsonClassMap.IsClassMapRegistered(typeof(T))) return;
			BsonClassMap.RegisterClassMap<T>();
		}

		public static IMongoQuery CombineQueries(this IEnumerable<IMongoQuery> queries,
			Func<IEnumerable<IMongoQuery>, IMongoQuery> combine)
		{
			// The sequence is materialized once so that Any and combine do not enumerate a lazy
			// source twice; an empty list yields Query.Null.
			queries = queries.ToArray();
			var query = queries.Any() ? combine(queries) : Query.Null;
			return query;
		}

		public static IMongoQuery MatchesRegex(string field, string value)
		{
			return Query.Matches(field,
				new BsonRegularExpression(new Regex(Regex.Escape(value), RegexOptions.IgnoreCase)));
		}

		public static IMongoQuery MatchesTranslation(string field, string value, string language, bool includeDefault = false)
		{
			// For field "Name" and language "de" the path is Translations.de.Name; includeDefault
			// also ORs in a match on the untranslated field.
			var fieldPath = string.Format("Translations.{0}.{1}", language, field);
			var query = Query.Matches(fieldPath,
				new BsonRegularExpression(new Regex(Regex.Escape(value), RegexOptions.IgnoreCase)));
			return !includeDefault ? query : Query.Or(query, MatchesRegex(field, value));
		}

		public static void EnsureClassMap()
		{
			BsonSerializer.RegisterDiscriminator(typeof(DataTypeInfo), "ItemType");
		}
	}
}
