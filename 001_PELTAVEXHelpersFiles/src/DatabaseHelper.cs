/*
 * Wraps one-shot SQL Server tasks, each opening its own connection and reporting back through a
 * JsonResponse (success flag plus message), an int or a string, mostly by catching exceptions.
 * Callers pass in a connection string, such as one from BuildConnectionString. Existence checks
 * run a DB_ID query through ExcuteReader, and CreateDatabase and DeleteDatabase branch on that id
 * before sending DDL through ExcuteSQL. RunScriptFile reads a script, strips its USE lines and
 * hands it to ExecuteCommandWithSplitter, which runs each GO-separated batch on one shared
 * connection.
 */
using PELTAVEX.Helpers.Base;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text.RegularExpressions;

namespace PELTAVEX.Helpers.Files
{
    public class DatabaseHelper
    {
        public static string BuildConnectionString(string server,string database,string userId,string password)
        {
            // SqlConnectionStringBuilder quotes values that contain separators such as ';'.
            // PersistSecurityInfo = true keeps the password readable in the connection's
            // ConnectionString after it opens.
            string connectionString = new SqlConnectionStringBuilder { DataSource = server, InitialCatalog = database, UserID = userId, PersistSecurityInfo = true, Password = password }.ConnectionString;

            return connectionString;
        }

        public static JsonResponse TestDBConnection( string connectionString)
        {
            JsonResponse response = new JsonResponse();
            // Only proves that the server accepts the login: the connection is opened and then
            // closed, and on failure the exception text is appended to the message.
            SqlConnection conn = new SqlConnection(connectionString);
            try
            {
                conn.Open();

                response.message = "SQL Server 数据库连接成功";
                response.success = true;

                conn.Close();
            }
            catch (Exception ex)
            {
                conn.Close();

                response.success = false;
                response.message = "SQL Server 数据库连接失败：" + ex.Message;
               
            }

            return response;
        }

        /// <summary>
        /// Returns the database id when it exists, 0 when DB_ID yields NULL (no such database), and
        /// -1 when ExcuteReader's query fails. CreateDatabase and DeleteDatabase read these ranges
        /// differently.
        /// </summary>
        public static int TestDBExists(string database, string connectionString)
        {
            var dataBaseID = 0;

            try
            {
                // Quotes are doubled for the T-SQL string literal, so O'Brien becomes SELECT
                // DB_ID('O''Brien'). A null name becomes the empty string.
                var sql = string.Format("SELECT DB_ID('{0}')", (database ?? "").Replace("'", "''"));

                dataBaseID = DatabaseHelper.ExcuteReader(sql, connectionString);
            }
            catch (Exception)
            {
                return dataBaseID;
               
            }

            return dataBaseID;
        }

        /// <summary>
        /// Runs one statement that returns no result set. On success the message echoes the
        /// statement text; on failure it holds only the exception message.
        /// </summary>
        public static JsonResponse ExcuteSQL(string commandText, string connectionString)
        {
            JsonResponse response = new JsonResponse();

            try
            {
                using (SqlConnection conn = new SqlConnection(connectionString))
                {
                    if (conn.State == System.Data.ConnectionState.Open) {
                        conn.Close();
                    }

                    conn.Open();

                    SqlCommand cmd = new SqlCommand(commandText, conn);
                    cmd.ExecuteNonQuery();
                    cmd.Connection.Close();
                }

                response.success = true;
                response.message = string.Format("SQL语句[{0}]执行成功", commandText);
            }
            catch (Exception ex)
            {
                response.success = false;
                response.message = ex.Message;
            }

            return response;

        }
        /// <summary>
        /// Reads the first column of the first row as an int, or returns -1 if anything throws.
        /// </summary>
        public static int ExcuteReader(string commandText, string connectionString)
        {
            int v = 0;
            try
            {
                using (SqlConnection conn = new SqlConnection(connectionString))
                {
                    if (conn.State == System.Data.ConnectionState.Open)
                    {
                        conn.Close();
                    }

                    SqlCommand cmd = new SqlCommand(commandText, conn);

                    cmd.Connection.Open();
                    object scalar = cmd.ExecuteScalar();
                    // A NULL result arrives as DBNull and maps to 0. No row at all gives a null
                    // object, which Convert.ToInt32 also turns into 0.
                    v = scalar == DBNull.Value ? 0 : Convert.ToInt32(scalar);
                    cmd.Connection.Close();
                    return v;
                }
            }
            catch (Exception)
            {
                // -1: the query failed, as opposed to a NULL or 0 result
                return -1;
            }
        }

        /// <summary>
        /// The script file is read whole, stripped of USE lines, then run batch by batch against
        /// the connection given.
        /// </summary>
        public static JsonResponse RunScriptFile( string connectionString, string sqlFile)
        {
            string commandText = FileHelper.ReadTextFile(sqlFile);

            commandText = ReplaceUseCommend(commandText);

            return ExecuteCommandWithSplitter(commandText, connectionString);
        }

        #region Helper
        private static string ReplaceUseCommend(string commandText)
        {
            if (String.IsNullOrEmpty(commandText))
                return String.Empty;
            // Removes a USE statement at the start of any line, bracketed or not, e.g. 'USE
            // [Shop]' or '  use Shop'. The batches then run in the database named by the
            // connection string. Only the USE and its name are removed; the rest of that line
            // stays.
            Regex re = new Regex(@"^\s*USE\s+[?[\w]+]?", RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled);
            commandText = re.Replace(commandText, String.Empty);
            return commandText;
        }

        /// <summary>
        /// Splits commandText on splitter, treated as a regular expression, and runs each non-blank
        /// piece in order on a single connection.
        /// </summary>
        public static JsonResponse ExecuteCommandWithSplitter(string commandText, string splitter, string connectionString)
        {
            JsonResponse response = new JsonResponse();

            try
            {
                SqlConnection conn = new SqlConnection(connectionString); 

                if (conn.State == System.Data.ConnectionState.Open)
                {
                    conn.Close();
                }
                conn.Open();


                var commandTest = Regex.Split(commandText, splitter, RegexOptions.IgnorePatternWhitespace);

                foreach (string str in commandTest)
                {
                    if (!string.IsNullOrEmpty(str.Trim()))
                    {
                        // A failing batch only adds an error line and later batches still run.
                        // success stays true as long as the connection opened.
                        try
                        {
                            var sCmd = new SqlCommand(str, conn);

                            sCmd.ExecuteNonQuery();

                            // Each successful batch is logged by its first 50 characters.
                            response.message += "成功：" + (sCmd.CommandText.Length >= 50 ? sCmd.CommandText.Substring(0, 50) : sCmd.CommandText) + "......\n";
                        }
                        catch (Exception ex)
                        {
                            response.message += "错误：" + ex.Message + "\n";
                        }
                    }
                }

                conn.Close();

                response.success = true;
            }
            catch (Exception ex)
            {
                response.message =ex.Message;
                response.success = false;
            }

            return response;
        }
        /// <summary>
        /// The default splitter is an uppercase GO alone on its line. 'CREATE TABLE T(a
        /// int)\r\nGO\r\nINSERT T VALUES(1)' yields two batches, and the GO line itself is
        /// consumed.
        /// </summary>
        public static JsonResponse ExecuteCommandWithSplitter(string commandText, string connectionString)
        {
            // Regex escapes, not literal CR/LF: IgnorePatternWhitespace drops literal whitespace, which left "GO" alone.
            return ExecuteCommandWithSplitter(commandText, @"\r?\nGO\r?\n", connectionString);
        }

        #endregion

        #region Version & Permission

        public static string GetSqlVersion(string connectionString)
        {
            var version = "";
            try
            {
                SqlConnection conn = new SqlConnection(connectionString);

                if (conn.State == ConnectionState.Open)
                    conn.Close();
                conn.ConnectionString = connectionString;
                conn.Open();

                SqlCommand cmd = new SqlCommand("SELECT @@VERSION", conn);
                version = cmd.ExecuteScalar().ToString().Trim();

                cmd.Connection.Close();
            }
            catch (Exception)
            {
            }
            
            return version;
           
        }

        public static JsonResponse CheckDBCreationPermission(string connectionString)
        {
            // Creates a fixed-name scratch database and drops it at once; success means the login
            // can do both.
            var sql = string.Format("CREATE DATABASE [{0}]; DROP DATABASE [{0}]", "hu8website_test12345");

            return DatabaseHelper.ExcuteSQL(sql, connectionString);
        }

        #endregion

        #region 建立和删除数据库

        public static JsonResponse CreateDatabase(string database, string connectionString)
        {
            JsonResponse response = new JsonResponse();

            // A lookup failure (-1) is handled like a missing database, so creation is attempted
            // and any error comes back from ExcuteSQL.
            if (TestDBExists(database, connectionString) <= 0)
            {
                // Closing brackets are doubled inside the bracketed identifier, so a]b becomes
                // [a]]b].
                string sql = string.Format("CREATE DATABASE [{0}]", (database ?? "").Replace("]", "]]"));

                return DatabaseHelper.ExcuteSQL(sql, connectionString);
            }
            else
            {
                // A database that already exists counts as success.
                response.success = true;
                response.message = string.Format("数据库[{0}]已经存在",database);

                return response;
            }
        }

        public static JsonResponse DeleteDatabase(string database, string connectionString)
        {
            JsonResponse response = new JsonResponse();

            // Unlike CreateDatabase, a -1 here also leads to a DROP attempt. Only 0 reports that
            // the database is absent, and that is returned as success.
            if (TestDBExists(database, connectionString) != 0)
            {
                string sql = string.Format("DROP DATABASE [{0}]", (database ?? "").Replace("]", "]]"));

                return DatabaseHelper.ExcuteSQL(sql, connectionString);
            }
            else
            {
                response.success = true;
                response.message = string.Format("数据库[{0}]不存在", database);

                return response;
            }
        }

        #endregion

    }

}
