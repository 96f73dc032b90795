// Stand-in for Microsoft SQL Server, for running DatabaseConfigTool here: settings, bootstrap and the TCP listener.
using System.Net;
using System.Net.Sockets;

namespace SqlServerStandIn
{
    static class Program
    {
        static void Main(string[] args)
        {
            int port = 1433;
            string pg = "Host=127.0.0.1;Port=5432;Username=sa;Password=Passw0rd;Database=sqlserver";
            for (int i = 0; i < args.Length; i++)
            {
                string a = args[i], v = a.Contains('=') ? a.Substring(a.IndexOf('=') + 1) : i + 1 < args.Length ? args[++i] : "";
                if (a.StartsWith("--port")) port = int.Parse(v);
                else if (a.StartsWith("--pg")) pg = v;
            }
            Session.Bootstrap(pg);
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:" + port);
            while (true)
            {
                var client = listener.AcceptTcpClient();
                new Thread(() => new TdsConnection(client, pg).Run()) { IsBackground = true }.Start();
            }
        }
    }
}
