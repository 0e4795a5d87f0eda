/*
 * Unit tests for the library's helper classes. They cover address splitting and escaping, audit
 * stamping of entities, energy and money calculations, conversion between entities and DataTables,
 * hashing, MAC listing, generic invocation by reflection, JSON serialization, SQL Server type
 * mapping, lenient number parsing, type lookup by name, digit validation and a JSON POST round
 * trip against a local HttpListener. Most tests create a helper with new and assert on its return
 * values.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using Xunit;

namespace FenteLio.Tests
{
    public class HelperTests
    {
        [Fact]
        public void SplitAddressText()
        {
            AddressHelper helper = new AddressHelper();

            // The last number and any letters after it are split off as number and supplement, a
            // leading number is taken as the number too, and a line without digits leaves both
            // parts empty.
            Assert.Equal(new[] { "Rue 5 bis", "12", "a" }, helper.SplitAddressText("Rue 5 bis 12a"));
            Assert.Equal(new[] { "Rue X", "12", "" }, helper.SplitAddressText("12 Rue X"));
            Assert.Equal(new[] { "Grand-Rue", "", "" }, helper.SplitAddressText("Grand-Rue"));
        }

        [Fact]
        public void ClearEscapeCharactersEscapesTheAmpersandOnce()
        {
            // The ampersand is escaped only once: "&" becomes "&amp;", and the "&" inside the
            // produced "&lt;" and "&gt;" is not escaped again.
            Assert.Equal("a&lt;b &amp; c&gt;d", new AddressHelper().ClearEscapeCharacters("a<b & c>d"));
        }

        [Fact]
        public void SetBaseEntityValuesStampsEachOperation()
        {
            BaseEntityHelper helper = new BaseEntityHelper();
            Guid creator = Guid.NewGuid(), editor = Guid.NewGuid();
            // The entity starts with stale modification and deletion values, so the test can see
            // that Insert resets them.
            AuditedEntity entity = new AuditedEntity { ModifiedBy = editor, IsDeleted = true, DeletionPlatform = "old" };

            helper.SetBaseEntityValues(entity, BaseEntityHelper.OperationTypeEnum.Insert, creator, "web");
            Assert.True(entity.CreationDate > 0);
            Assert.Equal(creator, entity.CreatedBy);
            Assert.Equal("web", entity.CreationPlatform);
            Assert.Equal((Guid.Empty, false, ""), (entity.ModifiedBy, entity.IsDeleted, entity.DeletionPlatform));

            // A creation already set survives a second insert and an update.
            long created = entity.CreationDate;
            helper.SetBaseEntityValues(entity, BaseEntityHelper.OperationTypeEnum.Insert, editor, "app");
            helper.SetBaseEntityValues(entity, BaseEntityHelper.OperationTypeEnum.Update, editor, "app");
            Assert.Equal((created, creator, "web"), (entity.CreationDate, entity.CreatedBy, entity.CreationPlatform));
            Assert.Equal((editor, "app"), (entity.ModifiedBy, entity.ModificationPlatform));
            Assert.True(entity.ModificationDate > 0);

            // Delete stamps only the deletion fields and leaves ModifiedBy at the editor set by
            // the update.
            helper.SetBaseEntityValues(entity, BaseEntityHelper.OperationTypeEnum.Delete, creator, "cli");
            Assert.Equal((true, creator, "cli"), (entity.IsDeleted, entity.DeletedBy, entity.DeletionPlatform));
            Assert.Equal(editor, entity.ModifiedBy);

            long deleted = entity.DeletionDate;
            // Select stamps nothing: the deletion date and both platforms are unchanged
            // afterwards.
            helper.SetBaseEntityValues(entity, BaseEntityHelper.OperationTypeEnum.Select, editor, "x");
            Assert.Equal((deleted, "cli", "app"), (entity.DeletionDate, entity.DeletionPlatform, entity.ModificationPlatform));

            // An update restores a deleted record.
            helper.SetBaseEntityValues(entity, BaseEntityHelper.OperationTypeEnum.Update, editor, "app");
            // DateTime.MinValue.Ticks is 0, so the restored record has a zero deletion date as
            // well as an empty DeletedBy.
            Assert.Equal((false, Guid.Empty, DateTime.MinValue.Ticks), (entity.IsDeleted, entity.DeletedBy, entity.DeletionDate));

            // A null creator and platform are filled; a field of another type stops the stamping aloud.
            LooselyTypedEntity loose = new LooselyTypedEntity();
            // The long tick value cannot be assigned to the DateTime ModificationDate, so
            // ArgumentException is thrown, but the fields stamped before it keep their new values.
            Assert.Throws<ArgumentException>(() =>
                helper.SetBaseEntityValues(loose, BaseEntityHelper.OperationTypeEnum.Insert, creator, "web"));
            Assert.Equal((creator, "web"), (loose.CreatedBy, loose.CreationPlatform));
        }

        [Fact]
        public void EnergyUnits()
        {
            CalculationHelper helper = new CalculationHelper();

            // 16000 PKCal gives 2 UBC, so one UBC is 8000 PKCal here. With 1 PKW = 859.84524
            // PKCal, 9.303999868627521 PKW is about 8000 PKCal, which is 1 UBC. Rounding to 10
            // places absorbs the decimal error of the chained conversions.
            Assert.Equal(2m, helper.PKCaltoUBC(16000m));
            Assert.Equal(859.84524m, helper.PKWtoPKCal(1m));
            Assert.Equal(10m, Math.Round(helper.PKCaltoPKW(helper.PKWtoPKCal(10m)), 10));
            Assert.Equal(1m, Math.Round(helper.PKWtoUBC(9.303999868627521m), 10));
        }

        [Fact]
        public void RoundCts()
        {
            CalculationHelper helper = new CalculationHelper();

            // The value moves to a multiple of 5 cents, 12.34 to 12.35, with the negative value
            // mirrored to -12.35. A step of 0 returns the value unchanged.
            Assert.Equal(12.35m, helper.RoundCts(12.34m, 5));
            Assert.Equal(-12.35m, helper.RoundCts(-12.34m, 5));
            Assert.Equal(12.34m, helper.RoundCts(12.34m, 0));
        }

        [Fact]
        public void Percent()
        {
            CalculationHelper helper = new CalculationHelper();

            // Half rounds to even: 12.5 gives 12.
            Assert.Equal(12, helper.Percent(200, 25));
            // A zero base does not divide by zero; it yields 100.
            Assert.Equal(100, helper.Percent(0, 25));
        }

        [Fact]
        public void EscompteIsADeduction()
        {
            // 2 percent of 200 is returned as a negative amount, -4.
            Assert.Equal(-4m, new CalculationHelper().Escompte(200m, 2m));
        }

        [Fact]
        public void EntitiesToDataTable()
        {
            List<Person> people = new List<Person>
            {
                new Person { Id = Guid.NewGuid(), Name = "Ana", Age = 30, Rank = 1 },
                new Person { Id = Guid.NewGuid(), Name = null, Age = 40 }
            };

            // Both converters run against the same expectations, so they must agree on the table
            // name, column order, column types and the DBNull values.
            foreach (DataTable table in new[] { new CollectionHelper().ConvertTo(people), new SqlTypeHelper().IEnumerableToDataTable(people) })
            {
                Assert.Equal("Person", table.TableName);
                Assert.Equal(new[] { "Id", "Name", "Age", "Version", "Rank" }, table.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
                Assert.Equal(typeof(Guid), table.Columns["Id"].DataType);
                // Rank is an int? property, yet the column type is int; the second person's null
                // Rank is stored as DBNull.
                Assert.Equal(typeof(int), table.Columns["Rank"].DataType);
                Assert.Equal(2, table.Rows.Count);
                Assert.Equal("Ana", table.Rows[0]["Name"]);
                Assert.Equal((DBNull.Value, DBNull.Value), (table.Rows[1]["Name"], table.Rows[1]["Rank"]));
                Assert.Equal(40, table.Rows[1]["Age"]);
            }
            // CreateTable builds only the columns, with no rows.
            Assert.Empty(new CollectionHelper().CreateTable<Person>().Rows);
        }

        [Fact]
        public void DataTableToEntities()
        {
            CollectionHelper helper = new CollectionHelper();
            Guid first = Guid.NewGuid();
            DataTable table = new DataTable();
            // Id is stored as a string and Age as a long, so each cell has to be converted to the
            // property's type (Guid, int).
            table.Columns.Add("Id", typeof(string));
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("Age", typeof(long));
            // A column without a property of its name is passed over.
            table.Columns.Add("Extra", typeof(string));
            table.Rows.Add(first.ToString(), "Ana", 30L, "x");
            table.Rows.Add(Guid.NewGuid().ToString(), DBNull.Value, 40L, "y");

            List<Person> people = helper.ConvertTo<Person>(table);
            Assert.Equal((first, "Ana", 30), (people[0].Id, people[0].Name, people[0].Age));
            Assert.Null(people[1].Name);
            // The List<DataRow> overload yields the same entities as the DataTable overload.
            Assert.Equal(40, helper.ConvertTo<Person>(table.Rows.Cast<DataRow>().ToList())[1].Age);
            Assert.Equal(2, helper.ConvertDataTableToEntityList<Person>(table).Count);
            // Only the first row is used to build the single entity.
            Assert.Equal(first, helper.ConvertDataTableToEntity<Person>(table).Id);
            Assert.Equal("Ana", helper.CreateItem<Person>(table.Rows[0]).Name);

            // Empty and null tables: a new entity, an empty list, or null where the method says so.
            Assert.Equal(Guid.Empty, helper.ConvertDataTableToEntity<Person>(null).Id);
            Assert.Empty(helper.ConvertDataTableToEntityList<Person>(table.Clone()));
            Assert.Empty(helper.ConvertDataTableToEntityList<Person>(null));
            Assert.Null(helper.ConvertTo<Person>((DataTable)null));
            Assert.Null(helper.ConvertTo<Person>((List<DataRow>)null));
            Assert.Null(helper.CreateItem<Person>(null));
        }

        [Fact]
        public void Md5OfAText()
        {
            // The expected hash is upper-case hexadecimal without separators.
            Assert.Equal("900150983CD24FB0D6963F7D28E17F72", new EncryptHelper().CalculateMD5Hash("abc"));
        }

        [Fact]
        public void MacAddressesOfThisMachine()
        {
            NetworkHelper helper = new NetworkHelper();
            // The list is comma-separated and may be empty. FetchMacId may return "", so
            // membership is checked only when it returns an address.
            string[] list = helper.FetchMacIdList().Split(',', StringSplitOptions.RemoveEmptyEntries);
            string first = helper.FetchMacId();

            Assert.Equal(list.Length, list.Distinct().Count());
            if (first != "")
                Assert.Contains(first, list);
        }

        /// <summary>
        /// Target of InvokeGenericMethodByName: called with T = Guid and count 3, it returns
        /// "Guid3".
        /// </summary>
        public static string Describe<T>(int count)
        {
            return typeof(T).Name + count;
        }

        [Fact]
        public void InvokeGenericMethodByName()
        {
            Assert.Equal("Guid3", new ReflectionHelper().InvokeGenericMethod(typeof(HelperTests), "Describe",
                new[] { typeof(Guid) }, new object[] { 3 }));
        }

        [Fact]
        public void JsonRoundTrip()
        {
            SerializationHelper helper = new SerializationHelper();
            Person person = new Person { Id = Guid.NewGuid(), Name = "Zoé", Age = 7, Version = 2 };

            // The accented name checks that the text survives the JSON round trip unchanged.
            string json = helper.SerializeUsingJsonConvert(person);
            Person back = helper.DeserializeUsingJsonConvert<Person>(json);

            Assert.Equal((person.Id, "Zoé", 7, 2L), (back.Id, back.Name, back.Age, back.Version));
        }

        [Fact]
        public void SqlServerTypeNamesToSqliteAndDotnet()
        {
            SqlTypeHelper sqlTypes = new SqlTypeHelper();
            TypeHelper types = new TypeHelper();
            Guid id = Guid.NewGuid();

            // bit maps to "integer (1, 0)" for SQLite and to a .NET type into which ConvertType
            // turns 1L as true.
            Assert.Equal("integer (1, 0)", sqlTypes.TransformSqlServerTypeToSqliteType("bit"));
            Assert.Equal(true, types.ConvertType(1L, sqlTypes.TransformSqlServerTypeToDotnetType("bit")));
            Assert.Equal("text", sqlTypes.TransformSqlServerTypeToSqliteType("uniqueidentifier"));
            Assert.Equal(id, types.ConvertType(id.ToString(), sqlTypes.TransformSqlServerTypeToDotnetType("uniqueidentifier")));
            // The length suffix "(50)" does not change the mapping.
            Assert.Equal("text", sqlTypes.TransformSqlServerTypeToSqliteType("nvarchar(50)"));
            Assert.Equal("System.String", sqlTypes.TransformSqlServerTypeToDotnetType("nvarchar(50)"));
        }

        [Fact]
        public void ConvertValuesBetweenTypes()
        {
            TypeHelper helper = new TypeHelper();
            Guid id = Guid.NewGuid();

            Assert.Equal(id, helper.ConvertType(id.ToString(), "System.Guid"));
            Assert.Equal(42, helper.ConvertType("42", "System.Int32"));
            // A null input gives the type's default, 0 for Int32, while DBNull for String gives ""
            // and not null.
            Assert.Equal(0, helper.ConvertType(null, "System.Int32"));
            Assert.Equal("", helper.ConvertType(DBNull.Value, "System.String"));
            Assert.Equal((short)5, helper.ChangeType(5L, typeof(short)));
            Assert.Equal(id, helper.ChangeType(id.ToString(), typeof(Guid)));
            // 40000 is larger than short.MaxValue (32767), so narrowing throws rather than
            // wrapping.
            Assert.Throws<OverflowException>(() => helper.ChangeType(40000, typeof(short)));
            Assert.Equal(2.5, helper.ChangeType(2.5, typeof(double)));
            Assert.Equal(Guid.Empty, helper.GetDefaultValue(typeof(Guid)));
            // A reference type gets a plain object instead of null as its default.
            Assert.Equal(typeof(object), helper.GetDefaultValue(typeof(Person)).GetType());
        }

        [Fact]
        public void LenientNumberParsing()
        {
            TypeHelper helper = new TypeHelper();
            CultureInfo before = CultureInfo.CurrentCulture;
            try
            {
                // Both separators must parse to 3.75 in a comma-decimal culture (fr-FR) and a
                // point-decimal culture (en-US). The finally block restores the thread culture for
                // later tests.
                foreach (string culture in new[] { "fr-FR", "en-US" })
                {
                    CultureInfo.CurrentCulture = new CultureInfo(culture);
                    foreach (string text in new[] { "3.75", "3,75" })
                    {
                        Assert.Equal(3.75m, helper.TryDecimalParse(text));
                        Assert.Equal(3.75, helper.TryDoubleParse(text));
                        Assert.Equal(3.75, helper.TryFloatParse(text));
                    }
                }
            }
            finally
            {
                CultureInfo.CurrentCulture = before;
            }
            // Surrounding spaces are accepted.
            Assert.Equal(12, helper.TryIntParse(" 12 "));
            Assert.Equal((short)-3, helper.TryShortParse("-3"));
            Assert.Equal(9000000000L, helper.TryLongParse("9000000000"));
            // Each failure gives 0: null input, non-numeric text, and 40000, which is out of
            // short's range.
            Assert.Equal((0m, 0, (short)0, 0.0, 0L), (helper.TryDecimalParse(null), helper.TryIntParse("abc"),
                helper.TryShortParse("40000"), helper.TryDoubleParse("x"), helper.TryLongParse(null)));
        }

        [Fact]
        public void TypeFromItsName()
        {
            // Given "X" and "NS", the lookup must return NS.Entities.X, the empty class declared
            // with the test entities.
            Assert.Equal(typeof(NS.Entities.X), new TypeHelper().GetTypeFromStringRepresentation("X", "NS"));
        }

        [Fact]
        public void ValidateNumberFlagsNonDigits()
        {
            ValidationHelper helper = new ValidationHelper();

            // ValidateNumber returns true when the text contains a non-digit and false for all
            // digits or for empty text.
            Assert.False(helper.ValidateNumber("123"));
            Assert.True(helper.ValidateNumber("12a"));
            Assert.False(helper.ValidateNumber(""));
        }

        /// <summary>
        /// Echo is the JSON body in both directions; Header carries back the X-Token header value
        /// the server read.
        /// </summary>
        public class Echo
        {
            public string Text { get; set; }
            public string Header { get; set; }
        }

        [Fact]
        public void JsonPostRequest()
        {
            string url = "http://127.0.0.1:" + MapsStandInFixture.FreePort() + "/";
            using (HttpListener listener = new HttpListener())
            {
                listener.Prefixes.Add(url);
                listener.Start();
                // The server thread serves exactly two requests and then ends, so the Join below
                // returns.
                Thread server = new Thread(() =>
                {
                    // The first request is echoed back with a 200, the second gets a 204.
                    HttpListenerContext context = listener.GetContext();
                    Echo echo = new SerializationHelper().DeserializeUsingJsonConvert<Echo>(
                        new StreamReader(context.Request.InputStream).ReadToEnd());
                    echo.Header = context.Request.Headers["X-Token"];
                    byte[] body = System.Text.Encoding.UTF8.GetBytes(new SerializationHelper().SerializeUsingJsonConvert(echo));
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                    context = listener.GetContext();
                    context.Response.StatusCode = 204;
                    context.Response.Close();
                });
                server.Start();
                WebHelper helper = new WebHelper();

                // The last two arguments name a request header and its value.
                Echo answer = helper.DoJsonPostRequest<Echo, Echo>(url, new Echo { Text = "salut" }, "X-Token", "abc");
                Assert.Equal(("salut", "abc"), (answer.Text, answer.Header));
                // The second call sends no object, and the server's 204 reply without a body makes
                // the result null.
                Assert.Null(helper.DoJsonPostRequest<Echo, Echo>(url));
                server.Join();
            }
        }
    }
}
