// Stands in for Microsoft SQL Server: a small TDS listener over SQLite, only what the project uses.
// This is not the real server.
//
// StandIn.Start() listens on 127.0.0.1 on a port the system picks and serves each client connection on a
// background thread. Each database name is one SQLite file, <temporary folder>/<name>.db.

using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace SqlServerStandIn
{
    public static class StandIn
    {
        private static int lastProcessId = 50;

        /// <summary>Starts a stand-in server with its own new temporary folder; returns its port on 127.0.0.1.</summary>
        public static int Start()
        {
            string folder = Path.Combine(Path.GetTempPath(), "sqlserver-standin-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;

            Thread accept = new Thread(() => Accept(listener, folder)) { IsBackground = true, Name = "SQL Server stand-in " + port };
            accept.Start();
            AppDomain.CurrentDomain.ProcessExit += (sender, e) => RemoveFolder(folder);
            return port;
        }

        private static void Accept(TcpListener listener, string folder)
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (SocketException)
                {
                    return;
                }
                client.NoDelay = true;
                int processId = Interlocked.Increment(ref lastProcessId);
                TdsSession session = new TdsSession(client, name => DatabasePath(folder, name), processId);
                new Thread(session.Run) { IsBackground = true, Name = "SQL Server stand-in session " + processId }.Start();
            }
        }

        /// <summary>Database names compare without case, as on SQL Server; the file name keeps only safe characters.</summary>
        private static string DatabasePath(string folder, string name)
        {
            char[] safe = name.ToLowerInvariant().ToCharArray();
            for (int i = 0; i < safe.Length; i++)
            {
                if (!char.IsLetterOrDigit(safe[i]) && safe[i] != '_' && safe[i] != '-') safe[i] = '_';
            }
            return Path.Combine(folder, new string(safe) + ".db");
        }

        private static void RemoveFolder(string folder)
        {
            try
            {
                Directory.Delete(folder, true);
            }
            catch (Exception)
            {
                // Files still open (Windows) stay behind in the temporary folder.
            }
        }
    }
}
