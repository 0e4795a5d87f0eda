/*
 * Builds SQLite command text and binds parameters for one entity, using the runtime type name as
 * the table and unquoted property names as columns. It reads all public properties rather than a
 * filtered list. A type named Sync is handled apart: update and FillParameters skip its Version
 * and SerializedEntityToSync properties. GuidArrayToInQueryString and EscapeSingleQuotes build
 * literal IN lists for ids instead of parameters.
 */
#region using

using System.Collections.Generic;
using System.Data.SQLite;
using System.Reflection;

#endregion

namespace FenteLio
{
    public class SQLiteQueryHelper
    {
        public string CreateSelectQueryStringForEntity<T>(T entity, string keyColumn)
        {
            // For Person with key Id this gives SELECT Id FROM Person WHERE Id= @Id;.
            var query = "SELECT " + keyColumn + " FROM " + entity.GetType().Name + " WHERE " + keyColumn + "= @" +
                        keyColumn
                        + ";";
            return query;
        }

        public string CreateDeleteQueryStringForEntity<T>(T entity, string keyColumn)
        {
            var query = "DELETE FROM " + entity.GetType().Name + " WHERE " + keyColumn + "= @" + keyColumn
                        + ";";
            return query;
        }

        public string CreateInsertQueryStringForEntity<T>(T entity)
        {
            var type = entity.GetType();
            var insertIntoPartOfQuery = string.Empty;
            var queryParameterPart = string.Empty;
            foreach (var propertyInfo in type.GetProperties())
            {
                // Null values are skipped as in the SQL Server helper; SerializedEntityToSync is
                // skipped for every type, and Version only for Sync.
                if (propertyInfo.GetValue(entity, null) != null && !propertyInfo.Name.Equals("SerializedEntityToSync"))
                {
                    if (!(propertyInfo.Name.Equals("Version") && type.Name.Equals("Sync")))
                    {
                        insertIntoPartOfQuery = insertIntoPartOfQuery + propertyInfo.Name + ",";
                        queryParameterPart = queryParameterPart + "@" + propertyInfo.Name + ",";
                    }
                }
            }
            insertIntoPartOfQuery = insertIntoPartOfQuery.TrimEnd(',');
            queryParameterPart = queryParameterPart.TrimEnd(',');
            // With Id and Name set on Person this yields INSERT INTO Person (Id,Name) VALUES
            // (@Id,@Name);.
            var queryStringForEntity = "INSERT INTO " + type.Name + " (" + insertIntoPartOfQuery + ") VALUES ("
                // Add all the parameters for the insert into clause
                + queryParameterPart + ");";
            return queryStringForEntity;
        }

        /// <summary>
        /// Unlike the insert, every public property is set, null or not; as in FillParameters,
        /// only Sync leaves out Version and SerializedEntityToSync.
        /// </summary>
        public string CreateUpdateQueryStringForEntity<T>(T entity, string keyColumn)
        {
            var type = entity.GetType();
            var queryStringForEntity = "UPDATE " + type.Name + " SET ";
            foreach (var propertyInfo in type.GetProperties())
            {
                if (!(propertyInfo.Name.Equals("Version") || propertyInfo.Name.Equals("SerializedEntityToSync")) ||
                      !type.Name.Equals("Sync"))
                {
                    queryStringForEntity = queryStringForEntity + propertyInfo.Name + " = @" + propertyInfo.Name + ",";
                }
            }
            queryStringForEntity = queryStringForEntity.TrimEnd(',');
            queryStringForEntity = queryStringForEntity + " WHERE " + keyColumn + "= @" + keyColumn + ";";
            return queryStringForEntity;
        }

        public void FillParameters<T>(T entity, SQLiteCommand cmd)
        {
            var type = entity.GetType();
            // Binding walks the same properties with the same test as the update, so every
            // placeholder the update writes gets a parameter, null values included.
            foreach (var propertyInfo in type.GetProperties())
            {
                if (!(propertyInfo.Name.Equals("Version") || propertyInfo.Name.Equals("SerializedEntityToSync")) ||
                      !type.Name.Equals("Sync"))
                {
                    // Guids are bound as their string text, which matches the text column type
                    // SqlTypeHelper gives uniqueidentifier. The test is by type name, so a Guid?
                    // property, whose type name differs, is bound through the other branch as its
                    // boxed value.
                    if (propertyInfo.PropertyType.Name.Equals("Guid"))
                    {
                        cmd.Parameters.AddWithValue("@" + propertyInfo.Name,
                                                    propertyInfo.GetValue(entity, null).ToString());
                    }
                    else
                    {
                        cmd.Parameters.AddWithValue("@" + propertyInfo.Name, propertyInfo.GetValue(entity, null));
                    }
                }
            }
        }

        public string GuidArrayToInQueryString(List<string> idList, string keyColumn)
        {
            var inClause = keyColumn + " IN (";
            foreach (var id in idList)
            {
                // Ids become quoted literals after escaping, so b'c gives 'b''c'; an empty list
                // gives Id IN ().
                inClause = inClause + "'" + EscapeSingleQuotes(id) + "',";
            }
            inClause = inClause.TrimEnd(',');
            inClause += ")";
            return inClause;
        }

        /// <summary>
        /// This method escapes the single quotes with '' that are used for queries.
        /// </summary>
        /// <param name="input">The input in which the single quotes should be escaped.</param>
        /// <returns>In which the single quotes are escaped.</returns>
        public string EscapeSingleQuotes(string input)
        {
            // Only single quotes are changed; a null input throws NullReferenceException.
            return input.Replace("'", "''");
        }
    }
}
