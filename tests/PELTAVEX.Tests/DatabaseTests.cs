using System.IO;
using System.Net;
using PELTAVEX.Helpers.Base;
using PELTAVEX.Helpers.Files;
using Xunit;

namespace PELTAVEX.Tests
{
    public class DatabaseTests
    {
        /// <summary>Starts the SQL Server stand-in on a free loopback port; returns the server name for the library.</summary>
        static string Server(TempFolder t)
        {
            var end = (IPEndPoint)SqlServerStandIn.Server.Start(0, "sa", "pw", t.Combine("data")).LocalEndpoint;
            return end.Address + "," + end.Port;
        }

        [Fact]
        public void InstallDatabaseCreatesItAndRunsEachStatementOfTheScript()
        {
            using (var t = new TempFolder())
            {
                string server = Server(t);
                string script = t.Write("install.sql", "USE [shop]\r\nGO\r\nCREATE TABLE [CATEGORY] ([ID] int)\r\nGO\r\nINSERT INTO [CATEGORY] VALUES (1)\r\nGO\r\n");

                JsonResponse r = InstallHelper.InstallDatabase(server, "shop", "sa", "pw", script);
                Assert.True(r.success, r.message);
                Assert.Equal(new[] { "CREATE TABLE [CATEGORY] ([ID] int)", "GO", "INSERT INTO [CATEGORY] VALUES (1)", "GO" },
                    File.ReadAllLines(t.Combine("data/shop/statements.sql")));

                // A second install into the same database must fail, with the library's message
                // that database [shop] already exists.
                Assert.Contains("数据库[shop]已经存在", InstallHelper.InstallDatabase(server, "shop", "sa", "pw", script).message);
            }
        }

        [Fact]
        public void WrongPasswordVersionAndDeleteDatabase()
        {
            using (var t = new TempFolder())
            {
                string server = Server(t), cs = DatabaseHelper.BuildConnectionString(server, "", "sa", "pw");

                JsonResponse r = DatabaseHelper.TestDBConnection(DatabaseHelper.BuildConnectionString(server, "", "sa", "bad"));
                Assert.False(r.success);
                Assert.Contains("Login failed for user 'sa'.", r.message);
                Assert.Contains("stand-in", DatabaseHelper.GetSqlVersion(cs));

                Assert.True(DatabaseHelper.CreateDatabase("old", cs).success);
                // The test expects a nonzero value for an existing database and 0 once it is
                // dropped.
                Assert.NotEqual(0, DatabaseHelper.TestDBExists("old", cs));
                Assert.True(DatabaseHelper.DeleteDatabase("old", cs).success);
                Assert.Equal(0, DatabaseHelper.TestDBExists("old", cs));
            }
        }
    }
}
