// A stand-in for Microsoft SQL Server, not SQL Server itself: none can be installed here. It speaks just
// enough TDS 7.4 for System.Data.SqlClient under Mono (PRELOGIN without encryption, LOGIN7 against one
// login, SQL batches, attention) and knows a handful of statements: SELECT @@VERSION, SELECT DB_ID('x'),
// CREATE DATABASE, DROP DATABASE and USE. Any other statement is accepted and only kept, appended to
// statements.sql in the current database's folder. Each database is a sub-folder of the data folder.
//   mono SqlServerStandIn.exe PORT USER PASSWORD DATAFOLDER      (listens on 127.0.0.1:PORT)
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace SqlServerStandIn
{
    public class Server
    {
        const RegexOptions I = RegexOptions.IgnoreCase | RegexOptions.Singleline;
        const string Name = @"(\[(?:[^\]]|\]\])+\]|[\w@#$]+)";
        static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };   // SQL_Latin1_General_CP1_CI_AS
        readonly string user, password, data;
        readonly object gate = new object();

        Server(string user, string password, string data) { this.user = user; this.password = password; this.data = data; }

        public static void Main(string[] args)
        {
            if (args.Length != 4)
            {
                Console.Error.WriteLine("usage: mono SqlServerStandIn.exe PORT USER PASSWORD DATAFOLDER");
                Environment.Exit(2);
            }
            Console.WriteLine("SQL Server stand-in listening on " + Start(int.Parse(args[0]), args[1], args[2], args[3]).LocalEndpoint);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>Listens on 127.0.0.1:port (0: a free port, see LocalEndpoint), one thread per connection.</summary>
        public static TcpListener Start(int port, string user, string password, string dataFolder)
        {
            var s = new Server(user, password, Path.GetFullPath(dataFolder));
            Directory.CreateDirectory(s.data);
            if (s.Find("master") == null) s.Create("master");
            var l = new TcpListener(IPAddress.Loopback, port);
            l.Start();
            new Thread(() =>
            {
                try { while (true) { TcpClient c = l.AcceptTcpClient(); new Thread(() => s.Serve(c)) { IsBackground = true }.Start(); } }
                catch (SocketException) { }   // listener stopped
                catch (ObjectDisposedException) { }
            }) { IsBackground = true }.Start();
            return l;
        }

        void Serve(TcpClient c)
        {
            string login = null, db = null;   // the login's database, the current one
            try
            {
                using (c)
                using (Stream ns = c.GetStream())
                {
                    byte type, status; byte[] p;
                    while ((p = Read(ns, out type, out status)) != null)
                    {
                        var w = new BinaryWriter(new MemoryStream(), Encoding.Unicode);
                        lock (gate)
                        {
                            // Only the current database is reset here; SQL Server's connection
                            // reset also clears the rest of the session state, which this stub
                            // does not keep.
                            if ((status & 0x18) != 0) db = login;   // pooled connection reset
                            if (type == 0x12) w.Write(new byte[] { 0, 0, 11, 0, 6, 1, 0, 17, 0, 1, 0xFF, 14, 0, 0, 0, 0, 0, 2 });   // VERSION 14.0, ENCRYPT_NOT_SUP
                            else if (type == 0x10) db = login = Login(p, w);
                            else if (type == 0x01 && db != null) Batch(Encoding.Unicode.GetString(p, BitConverter.ToInt32(p, 0), p.Length - BitConverter.ToInt32(p, 0)), ref db, w);
                            else if (type == 0x06) Done(w, 0x20, 0);   // attention: nothing is left running
                            else { Error(w, 50000, 16, "The SQL Server stand-in does not take TDS packets of type " + type + "."); Done(w, 2, 0); }
                        }
                        Send(ns, ((MemoryStream)w.BaseStream).ToArray());
                        if (type == 0x10 && db == null) return;
                    }
                }
            }
            catch (IOException) { }
        }

        string Login(byte[] p, BinaryWriter w)
        {
            string u = Str(p, 40), db = Str(p, 68);
            byte[] pw = new byte[2 * BitConverter.ToUInt16(p, 46)];
            for (int i = 0; i < pw.Length; i++) { int b = p[BitConverter.ToUInt16(p, 44) + i] ^ 0xA5; pw[i] = (byte)((b << 4 | b >> 4) & 0xFF); }
            if (u != user || Encoding.Unicode.GetString(pw) != password) return Fail(w, 18456, 14, "Login failed for user '" + u + "'.");
            string dir = Find(db == "" ? "master" : db);
            if (dir == null) return Fail(w, 4060, 11, "Cannot open database \"" + db + "\" requested by the login. The login failed.");
            db = Path.GetFileName(dir);
            Token(w, 0xAD, b => { b.Write((byte)1); b.Write(new byte[] { 0x74, 0, 0, 4 }); BVar(b, "SqlServerStandIn"); b.Write(new byte[] { 14, 0, 0, 0 }); });
            EnvChange(w, 1, db, "master");
            EnvChange(w, 4, BitConverter.ToInt32(p, 8).ToString(), "4096");   // the packet size the client asked for
            Token(w, 0xE3, b => { b.Write((byte)7); b.Write((byte)5); b.Write(Collation); b.Write((byte)0); });
            Done(w, 0, 0);
            return db;
        }

        void Batch(string sql, ref string db, BinaryWriter w)
        {
            // Statements are told apart only by ';' (see Split). SQL Server parses a batch without
            // them, so two statements not separated by ';' arrive here as one.
            List<string> all = Split(sql);
            if (all.Count == 0) Done(w, 0, 0);
            for (int i = 0; i < all.Count; i++)
            {
                ushort more = (ushort)(i < all.Count - 1 ? 1 : 0);
                string st = all[i], cur = Find(db), name, dir, err = null; int number = 0; byte cls = 16;
                Match m;
                if (Regex.IsMatch(st, @"^SELECT\s+@@VERSION$", I))
                    Select(w, "SQL Server stand-in (SqlServerStandIn " + typeof(Server).Assembly.GetName().Version + ", TDS 7.4) on " + Environment.OSVersion, more);
                else if ((m = Regex.Match(st, @"^SELECT\s+DB_ID\s*\(\s*N?'((?:[^']|'')*)'\s*\)$", I)).Success)
                    Select(w, (dir = Find(m.Groups[1].Value.Replace("''", "'"))) == null ? null : (object)Id(dir), more);
                else if ((m = Regex.Match(st, @"^(CREATE|DROP)\s+DATABASE\s+" + Name + @"(\s.*)?$", I)).Success)
                {
                    // Anything after the name, such as file, size or COLLATE options, is matched
                    // and ignored, and the new database is only an empty folder with an id file.
                    dir = Find(name = Unquote(m.Groups[2].Value));
                    bool create = m.Groups[1].Value.ToUpperInvariant() == "CREATE";
                    if (create && dir != null) { number = 1801; err = "Database '" + name + "' already exists. Choose a different database name."; }
                    else if (create && (name.IndexOfAny(Path.GetInvalidFileNameChars().Concat(new[] { '\\', '/' }).ToArray()) >= 0 || name.Trim('.') == ""))
                    { number = 50000; err = "The SQL Server stand-in cannot keep a database named '" + name + "'."; }
                    else if (create) Create(name);
                    else if (dir == null) { number = 3701; cls = 11; err = "Cannot drop the database '" + name + "', because it does not exist or you do not have permission."; }
                    else if (dir == cur) { number = 3702; err = "Cannot drop database \"" + name + "\" because it is currently in use."; }
                    else Directory.Delete(dir, true);
                    if (err == null) Done(w, more, 0);
                }
                else if ((m = Regex.Match(st, @"^USE\s+" + Name + "$", I)).Success)
                {
                    if ((dir = Find(name = Unquote(m.Groups[1].Value))) == null) { number = 911; err = "Database '" + name + "' does not exist. Make sure that the name is entered correctly."; }
                    else { EnvChange(w, 1, Path.GetFileName(dir), db); db = Path.GetFileName(dir); Done(w, more, 0); }
                }
                else if (cur == null) { number = 911; err = "Database '" + db + "' does not exist. Make sure that the name is entered correctly."; }
                else
                {
                    File.AppendAllText(Path.Combine(cur, "statements.sql"), st + Environment.NewLine + "GO" + Environment.NewLine);
                    Done(w, more, 0);
                }
                // Any error ends the rest of the batch here, whereas SQL Server ends only the
                // failing statement for many errors of this kind and runs the rest.
                if (err != null) { Error(w, number, cls, err); Done(w, 2, 0); return; }
            }
        }

        /// <summary>Statements split at ';' outside quotes and brackets.</summary>
        static List<string> Split(string sql)
        {
            var r = new List<string>();
            char q = '\0';
            for (int i = 0, start = 0; i <= sql.Length; i++)
            {
                char c = i < sql.Length ? sql[i] : ';';
                if (q != '\0' && i < sql.Length) { if (c == q) q = '\0'; }
                else if (c == '\'' || c == '"') q = c;
                else if (c == '[') q = ']';
                else if (c == ';')
                {
                    string s = sql.Substring(start, i - start).Trim();
                    if (s != "") r.Add(s);
                    start = i + 1;
                }
            }
            return r;
        }

        string Find(string name)
        {
            return Directory.GetDirectories(data).FirstOrDefault(d => string.Equals(Path.GetFileName(d), name, StringComparison.OrdinalIgnoreCase));
        }

        static int Id(string dir) { return int.Parse(File.ReadAllText(Path.Combine(dir, "id"))); }

        void Create(string name)
        {
            // Ids are the highest existing one plus one, so master gets 1 and the first created
            // database gets 2. SQL Server keeps ids 1 to 4 for its system databases, so its user
            // databases start at 5.
            int id = Directory.GetDirectories(data).Select(Id).DefaultIfEmpty(0).Max() + 1;
            File.WriteAllText(Path.Combine(Directory.CreateDirectory(Path.Combine(data, name)).FullName, "id"), id.ToString());
        }

        static string Unquote(string name) { return name.StartsWith("[") ? name.Substring(1, name.Length - 2).Replace("]]", "]") : name; }

        static string Str(byte[] p, int at) { return Encoding.Unicode.GetString(p, BitConverter.ToUInt16(p, at), 2 * BitConverter.ToUInt16(p, at + 2)); }

        static string Fail(BinaryWriter w, int number, byte cls, string message) { Error(w, number, cls, message); Done(w, 2, 0); return null; }

        /// <summary>One column, one row: an int (INTN, null allowed) or an nvarchar.</summary>
        static void Select(BinaryWriter w, object v, ushort more)
        {
            string s = v as string;
            w.Write((byte)0x81); w.Write((ushort)1); w.Write(0); w.Write((ushort)1);
            if (s != null) { w.Write((byte)0xE7); w.Write((ushort)Math.Max(2, 2 * s.Length)); w.Write(Collation); }
            else { w.Write((byte)0x26); w.Write((byte)4); }
            w.Write((byte)0);   // no column name
            w.Write((byte)0xD1);
            if (s != null) { w.Write((ushort)(2 * s.Length)); w.Write(s.ToCharArray()); }
            else if (v == null) w.Write((byte)0);
            else { w.Write((byte)4); w.Write((int)v); }
            Done(w, (ushort)(0x10 | more), 1);
        }

        static void Done(BinaryWriter w, ushort status, long rows) { w.Write((byte)0xFD); w.Write(status); w.Write((ushort)0); w.Write(rows); }

        static void Error(BinaryWriter w, int number, byte cls, string message)
        {
            Token(w, 0xAA, b => { b.Write(number); b.Write((byte)1); b.Write(cls); b.Write((ushort)message.Length); b.Write(message.ToCharArray()); BVar(b, "SqlServerStandIn"); BVar(b, ""); b.Write(1); });
        }

        static void EnvChange(BinaryWriter w, byte type, string now, string before) { Token(w, 0xE3, b => { b.Write(type); BVar(b, now); BVar(b, before); }); }

        static void BVar(BinaryWriter b, string s) { b.Write((byte)s.Length); b.Write(s.ToCharArray()); }

        static void Token(BinaryWriter w, byte token, Action<BinaryWriter> body)
        {
            var b = new BinaryWriter(new MemoryStream(), Encoding.Unicode);
            body(b);
            byte[] d = ((MemoryStream)b.BaseStream).ToArray();
            w.Write(token); w.Write((ushort)d.Length); w.Write(d);
        }

        /// <summary>One message: packets up to the end-of-message bit; null when the client has gone.</summary>
        static byte[] Read(Stream s, out byte type, out byte status)
        {
            var m = new MemoryStream();
            byte[] h = new byte[8];
            type = status = 0;
            do
            {
                if (!Fill(s, h)) return null;
                if (m.Length == 0) { type = h[0]; status = h[1]; }
                byte[] b = new byte[(h[2] << 8 | h[3]) - 8];
                if (!Fill(s, b)) return null;
                m.Write(b, 0, b.Length);
            } while ((h[1] & 1) == 0);
            return m.ToArray();
        }

        static bool Fill(Stream s, byte[] b)
        {
            for (int i = 0, k; i < b.Length; i += k) if ((k = s.Read(b, i, b.Length - i)) <= 0) return false;
            return true;
        }

        static void Send(Stream s, byte[] d)
        {
            int i = 0, id = 1;
            do
            {
                int n = Math.Min(4088, d.Length - i);
                s.Write(new byte[] { 4, (byte)(i + n >= d.Length ? 1 : 0), (byte)((n + 8) >> 8), (byte)(n + 8), 0, 0, (byte)id++, 0 }, 0, 8);
                s.Write(d, i, n);
                i += n;
            } while (i < d.Length);
        }
    }
}
