/*
 * Checks the SQL text and parameters that SQLServerQueryHelper and SQLiteQueryHelper build from an
 * entity's properties, and runs the SQLite statements on an in-memory database. Property filtering
 * drops Version, SerializedEntityToSync and properties marked SkipPropertyForQuery. The SQL Server
 * helper brackets names and binds typed parameters. The SQLite insert leaves out null values and
 * SerializedEntityToSync, keeps Version and marked properties, and for Sync also drops Version.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.SQLite;
using System.Linq;
using FenteLio.Extensions;
using Xunit;

namespace FenteLio.Tests
{
    public class QueryTests
    {
        /// <summary>
        /// The order has a null Comment, a marked Display and a SerializedEntityToSync, so every
        /// filtering rule shows up in the generated SQL.
        /// </summary>
        private static Order NewOrder()
        {
            return new Order
            {
                Id = Guid.NewGuid(), Name = "Table", Comment = null, Version = 3,
                SerializedEntityToSync = "{}", Display = "Table (3)", Amount = 12.5m
            };
        }

        [Fact]
        public void FilteredPropertiesLeaveOutVersionSerializedEntityAndMarkedProperties()
        {
            // Declaration order is kept; Version, SerializedEntityToSync and the marked Display
            // are removed.
            Assert.Equal(new[] { "Id", "Name", "Comment", "Amount" },
                typeof(Order).GetFilteredProperties().Select(p => p.Name));
        }

        [Fact]
        public void SqlServerStatementsAndParameters()
        {
            Order order = NewOrder();
            SQLServerQueryHelper helper = new SQLServerQueryHelper();
            const string update = "UPDATE [Order] SET [Id] = @Id,[Name] = @Name,[Comment] = @Comment,[Amount] = @Amount WHERE [Id] = @Id";
            // The insert leaves out Comment because its value is null, while the update sets every
            // filtered property, Comment included.
            const string insert = "INSERT INTO [Order] ([Id],[Name],[Amount]) VALUES (@Id,@Name,@Amount);";

            Assert.Equal("SELECT Id FROM [Order] WHERE [Id] = @Id;", helper.CreateSelectQueryStringForEntity(order, "Id"));
            Assert.Equal(insert, helper.CreateInsertQueryStringForEntity(order));
            Assert.Equal(update + ";", helper.CreateUpdateQueryStringForEntity(order, "Id"));
            // The delete text has two spaces before WHERE and none before "=", matched exactly.
            Assert.Equal("DELETE FROM [Order]  WHERE [Id]= @Id;", helper.CreateDeleteQueryStringForEntity(order, "Id"));
            // The save statement is an IF EXISTS on the key, followed by the update without its
            // ";" and then the insert.
            Assert.Equal("IF EXISTS (SELECT TOP 1 Id FROM [Order] WHERE Id = @Id) " + update + " ELSE " + insert,
                helper.CreateSaveQueryStringForEntity(order, "Id"));

            SqlCommand cmd = new SqlCommand();
            helper.FillParameters(order, cmd);
            // Guid binds as UniqueIdentifier, string as NVarChar and decimal as Decimal, and the
            // null Comment keeps a null Value.
            Assert.Equal(new object[] { "@Id", SqlDbType.UniqueIdentifier, order.Id, "@Name", SqlDbType.NVarChar, "Table",
                    "@Comment", SqlDbType.NVarChar, null, "@Amount", SqlDbType.Decimal, 12.5m },
                cmd.Parameters.Cast<SqlParameter>().SelectMany(p => new[] { p.ParameterName, p.SqlDbType, p.Value }));

            // A quote inside a value is doubled, so b'c becomes 'b''c'.
            Assert.Equal("Id IN ('a','b''c')", helper.GuidArrayToInQueryString(new List<string> { "a", "b'c" }, "Id"));
        }

        /// <summary>
        /// Fills the parameters from the same entity the SQL was built from and returns the number
        /// of affected rows.
        /// </summary>
        private static int Run<T>(SQLiteConnection connection, string sql, T entity)
        {
            using (SQLiteCommand cmd = new SQLiteCommand(sql, connection))
            {
                new SQLiteQueryHelper().FillParameters(entity, cmd);
                return cmd.ExecuteNonQuery();
            }
        }

        [Fact]
        public void SqliteStatementsRunOnARealDatabase()
        {
            SQLiteQueryHelper helper = new SQLiteQueryHelper();
            using (SQLiteConnection connection = new SQLiteConnection("Data Source=:memory:"))
            {
                connection.Open();
                new SQLiteCommand("CREATE TABLE Person (Id text, Name text, Age integer, Version integer, Rank integer);" +
                    "CREATE TABLE Sync (Id text, Name text);", connection).ExecuteNonQuery();
                Person person = new Person { Id = Guid.NewGuid(), Name = "O'Brien", Age = 40, Version = 1 };

                // The null Rank is left out of the insert, and "O'Brien" is bound as a parameter,
                // so its quote needs no escaping.
                Assert.Equal(1, Run(connection, helper.CreateInsertQueryStringForEntity(person), person));
                person.Age = 41;
                Assert.Equal(1, Run(connection, helper.CreateUpdateQueryStringForEntity(person, "Id"), person));
                using (SQLiteCommand select = new SQLiteCommand(helper.CreateSelectQueryStringForEntity(person, "Id"), connection))
                {
                    helper.FillParameters(person, select);
                    // Id is stored as text, so the scalar equals the Guid's string form.
                    Assert.Equal(person.Id.ToString(), select.ExecuteScalar());
                }
                string names = "SELECT Name || Age FROM Person WHERE "
                    + helper.GuidArrayToInQueryString(new List<string> { person.Id.ToString(), "x'y" }, "Id");
                Assert.Equal("O'Brien41", new SQLiteCommand(names, connection).ExecuteScalar());
                Assert.Equal(1, Run(connection, helper.CreateDeleteQueryStringForEntity(person, "Id"), person));
                // SQLite returns COUNT(*) as a long, hence 0L.
                Assert.Equal(0L, new SQLiteCommand("SELECT COUNT(*) FROM Person", connection).ExecuteScalar());

                // Sync has no Version nor SerializedEntityToSync column: both stay out of the insert,
                // the update and their parameters.
                Sync sync = new Sync { Id = Guid.NewGuid(), Name = "s", Version = 2, SerializedEntityToSync = "{}" };
                Assert.Equal("INSERT INTO Sync (Id,Name) VALUES (@Id,@Name);", helper.CreateInsertQueryStringForEntity(sync));
                Assert.Equal(1, Run(connection, helper.CreateInsertQueryStringForEntity(sync), sync));
                Assert.Equal(1, Run(connection, helper.CreateUpdateQueryStringForEntity(sync, "Id"), sync));
                SQLiteCommand syncParameters = new SQLiteCommand();
                helper.FillParameters(sync, syncParameters);
                Assert.Equal(new[] { "@Id", "@Name" }, syncParameters.Parameters.Cast<SQLiteParameter>().Select(p => p.ParameterName));
            }
        }

        [Fact]
        public void SqliteInsertLeavesOutNullValuesAndTheSerializedEntity()
        {
            SQLiteQueryHelper helper = new SQLiteQueryHelper();
            Order order = NewOrder();

            // Comment (null) and SerializedEntityToSync are missing, while Version and the marked
            // Display stay in. The table name Order is not bracketed.
            Assert.Equal("INSERT INTO Order (Id,Name,Version,Display,Amount) VALUES (@Id,@Name,@Version,@Display,@Amount);",
                helper.CreateInsertQueryStringForEntity(order));
            Assert.Equal("O''Brien", helper.EscapeSingleQuotes("O'Brien"));
            // An empty list still produces an IN clause, with nothing inside the parentheses.
            Assert.Equal("Id IN ()", helper.GuidArrayToInQueryString(new List<string>(), "Id"));
        }
    }
}
