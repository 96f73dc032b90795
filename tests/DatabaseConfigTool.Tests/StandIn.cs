// Starts a SQL Server stand-in of its own (stubs/SqlServer, built by stubs/start) on an empty PostgreSQL database, and reads it back.
using System;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;

namespace DatabaseConfigTool.Tests
{
    /// <summary>
    /// Runs a server process on its own port with its own PostgreSQL database name, and returns
    /// only once that port accepts TCP connections. Dispose kills the process and drops the
    /// database with psql.
    /// </summary>
    public sealed class StandIn : IDisposable
    {
        /// <summary>
        /// The base port is 14400 plus the process id modulo 500, and each StandIn takes the next
        /// port. For example, pid 1234 gives 14634, so the first StandIn uses 14635.
        /// </summary>
        static int next = 14400 + Process.GetCurrentProcess().Id % 500;
        public readonly string Server, Database;
        readonly Process process;

        public StandIn()
        {
            int port = Interlocked.Increment(ref next);
            Server = "127.0.0.1," + port;
            // The port and the current ticks both go into the database name, so each server starts
            // on a database of its own.
            Database = "dbconfig_test_" + port + "_" + DateTime.Now.Ticks;
            string dll = Path.Combine(FormDriver.Root, "stubs", "SqlServer", "bin", "Release", "net10.0", "SqlServer.dll");
            process = Process.Start(new ProcessStartInfo("dotnet", "\"" + dll + "\" --port " + port
                + " --pg \"Host=127.0.0.1;Port=5432;Username=sa;Password=Passw0rd;Database=" + Database + "\"")
                { UseShellExecute = false, RedirectStandardOutput = true });
            // Reading the output asynchronously keeps the redirected stdout pipe drained.
            process.BeginOutputReadLine();
            // The loop retries every 200 ms for up to one minute, and stops early with an error if
            // the process has exited.
            for (var until = DateTime.Now.AddMinutes(1); ; Thread.Sleep(200))
            {
                try { using (new TcpClient("127.0.0.1", port)) break; }
                catch (SocketException) { if (process.HasExited || DateTime.Now > until) throw new InvalidOperationException("the stand-in did not start"); }
            }
        }

        /// <summary>Starts the program against this server, logged in as sa.</summary>
        public FormDriver Start() { return FormDriver.Start(FormDriver.Login, FormDriver.Password, Server); }

        /// <summary>File > Open Database on the running program, logged in again as sa to this server.</summary>
        public void Reopen(FormDriver d)
        {
            d.Invoke(() => d.AnswerLogin(FormDriver.Login, FormDriver.Password, Server));
            d.Click("openDatabaseToolStripMenuItem");
        }

        public DataTable Query(string database, string sql)
        {
            // Pooling is off, so disposing this connection closes it at once and no idle session
            // is left open.
            using (var cn = new SqlConnection("Data Source=" + Server + ";User ID=sa;Password=Passw0rd;Pooling=false;Initial Catalog=" + database))
            {
                var table = new DataTable();
                new SqlDataAdapter(sql, cn).Fill(table);
                return table;
            }
        }

        public object Scalar(string database, string sql)
        {
            var t = Query(database, sql);
            // Returns null when there are no rows, and DBNull.Value when the first cell is SQL
            // NULL. The tests rely on this difference.
            return t.Rows.Count == 0 ? null : t.Rows[0][0];
        }

        public void Dispose()
        {
            if (!process.HasExited) process.Kill();
            // The process gets up to 5 s to exit before the database is dropped. The "with
            // (force)" option ends any sessions still open on it.
            process.WaitForExit(5000);
            var drop = new ProcessStartInfo("psql", "-h 127.0.0.1 -U sa -d postgres -c \"drop database if exists " + Database + " with (force)\"")
                { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            drop.EnvironmentVariables["PGPASSWORD"] = "Passw0rd";
            // The drop gets up to 10 s, and its exit code is not checked.
            Process.Start(drop).WaitForExit(10000);
        }
    }
}
