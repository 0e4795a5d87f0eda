/*
 * Builds T-SQL text to select, insert, update, delete and upsert one entity. The entity's runtime
 * type name is the table, and its property names become bracketed columns with matching @Name
 * placeholders. Columns come from the GetFilteredProperties extension, and FillParameters walks
 * the same list to bind values onto a SqlCommand. Callers therefore build the text first and then
 * fill parameters from the same entity. The key column's placeholder gets a value only when
 * keyColumn names one of those properties.
 */
#region using

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using FenteLio.Extensions;

#endregion

namespace FenteLio
{
    public class SQLServerQueryHelper
    {
        public string CreateSelectQueryStringForEntity<T>(T entity, string keyColumn)
        {
            // For a Person entity and key Id this gives SELECT Id FROM [Person] WHERE [Id] = @Id;.
            var query = "SELECT " + keyColumn + " FROM [" + entity.GetType().Name + "] WHERE [" + keyColumn + "] = @"
                        +
                        keyColumn + ";";
            return query;
        }

        public string CreateInsertQueryStringForEntity<T>(T entity)
        {
            var type = entity.GetType();
            var insertIntoPartOfQuery = string.Empty;
            var queryParameterPart = string.Empty;
            // Properties whose value is null are left out of both lists. With Id set and Name null
            // the result is INSERT INTO [Person] ([Id]) VALUES (@Id);, and with every value null
            // both lists are empty.
            foreach (var propertyInfo in type.GetFilteredProperties())
            {
                if (propertyInfo.GetValue(entity, null) != null)
                {
                    insertIntoPartOfQuery = insertIntoPartOfQuery + "[" + propertyInfo.Name + "],";
                    queryParameterPart = queryParameterPart + "@" + propertyInfo.Name + ",";
                }
            }
            insertIntoPartOfQuery = insertIntoPartOfQuery.TrimEnd(',');
            queryParameterPart = queryParameterPart.TrimEnd(',');
            var queryStringForEntity = "INSERT INTO [" + type.Name + "] (" + insertIntoPartOfQuery + ") VALUES ("
                // Add all the parameters for the insert into clause
                + queryParameterPart + ");";
            return queryStringForEntity;
        }

        public string CreateUpdateQueryStringForEntity<T>(T entity, string keyColumn)
        {
            var type = entity.GetType();
            var queryStringForEntity = "UPDATE [" + type.Name + "] SET ";
            // Unlike the insert, null values are included, so the update sets every filtered
            // property, including the key column when it is among them.
            foreach (var propertyInfo in type.GetFilteredProperties())
            {
                queryStringForEntity = queryStringForEntity + "[" + propertyInfo.Name + "] = @" + propertyInfo.Name + ",";
            }
            queryStringForEntity = queryStringForEntity.TrimEnd(',');
            queryStringForEntity = queryStringForEntity + " WHERE [" + keyColumn + "] = @" + keyColumn + ";";
            return queryStringForEntity;
        }

        public string CreateDeleteQueryStringForEntity<T>(T entity, string keyColumn)
        {
            var type = entity.GetType();
            var queryStringForEntity = "DELETE FROM [" + type.Name + "] ";
            queryStringForEntity = queryStringForEntity + " WHERE [" + keyColumn + "]= @" + keyColumn + ";";
            return queryStringForEntity;
        }

        public string CreateSaveQueryStringForEntity<T>(T entity, string keyColumn)
        {
            var type = entity.GetType();
            var queryStringForEntity = "IF EXISTS (SELECT TOP 1 " + keyColumn + " FROM [" + type.Name 
                + "] WHERE " + keyColumn + " = @" + keyColumn + ") ";
            // The update's semicolon is cut so that IF EXISTS, UPDATE and ELSE INSERT form one
            // statement; the INSERT keeps its own closing semicolon.
            queryStringForEntity = queryStringForEntity + CreateUpdateQueryStringForEntity(entity, keyColumn).TrimEnd(';') + " ";
            queryStringForEntity = queryStringForEntity + "ELSE " + CreateInsertQueryStringForEntity(entity);
            return queryStringForEntity;
        }

        public void FillParameters<T>(T entity, SqlCommand cmd)
        {
            var type = entity.GetType();
            foreach (var propertyInfo in type.GetFilteredProperties())
            {
                cmd.Parameters.Add("@" + propertyInfo.Name, ClrTypeToSqlDbType(propertyInfo.PropertyType));
                // A parameter is added for every filtered property, null or not, with the
                // SqlDbType chosen below.
                cmd.Parameters["@" + propertyInfo.Name].Value = propertyInfo.GetValue(entity, null);
            }
        }

        /// <summary>
        /// Only exact type matches count, so nullable types such as int?, and double, byte[] or any
        /// other type fall through to NVarChar. Int16 maps to TinyInt here.
        /// </summary>
        private SqlDbType ClrTypeToSqlDbType(Type clrType)
        {
            if (clrType.Equals(typeof(Guid))) { return SqlDbType.UniqueIdentifier; }
            if (clrType.Equals(typeof(string))) { return SqlDbType.NVarChar; }
            if (clrType.Equals(typeof(String))) { return SqlDbType.NVarChar; }
            if (clrType.Equals(typeof(Boolean))) { return SqlDbType.Bit; }
            if (clrType.Equals(typeof(bool))) { return SqlDbType.Bit; }
            if (clrType.Equals(typeof(long))) { return SqlDbType.BigInt; }
            if (clrType.Equals(typeof(DateTime))) { return SqlDbType.DateTime; }
            if (clrType.Equals(typeof(decimal))) { return SqlDbType.Decimal; }
            if (clrType.Equals(typeof(float))) { return SqlDbType.Float; }
            if (clrType.Equals(typeof(int))) { return SqlDbType.Int; }
            if (clrType.Equals(typeof(Int32))) { return SqlDbType.Int; }
            if (clrType.Equals(typeof(Int64))) { return SqlDbType.BigInt; }
            if (clrType.Equals(typeof(Int16))) { return SqlDbType.TinyInt; }
            return SqlDbType.NVarChar;
        }

        public string GuidArrayToInQueryString(List<string> idList, string keyColumn)
        {
            // Each id is wrapped in single quotes with inner quotes doubled, so a and b'c give Id
            // IN ('a','b''c'). An empty list gives Id IN (). The result has no WHERE and is meant
            // for a caller's condition.
            var inClause = keyColumn + " IN (";
            foreach (var id in idList)
            {
                inClause = inClause + "'" + id.Replace("'", "''") + "',";
            }
            inClause = inClause.TrimEnd(',');
            inClause += ")";
            return inClause;
        }
    }
}
