// Stands in for Assemblies.Ftp.FtpServer (the embedded FTP server library, not in the repo or on NuGet):
// the members FTPService calls, handing on to FubarDev.FtpServer 3.1.2 (USER/PASS, PASV, STOR, RETR, LIST, ...).
using System;
using System.Net;
using System.Threading;
using Assemblies.Ftp.FileSystem;
using FubarDev.FtpServer;
using Microsoft.Extensions.DependencyInjection;

namespace Assemblies.Ftp
{
    /// <summary>Server log lines, tagged with the connection id (0 for the server itself).</summary>
    public static class FtpServerMessageHandler
    {
        public delegate void MessageEventHandler(int nId, string sMessage);

        public static event MessageEventHandler Message;

        public static void SendMessage(int nId, string sMessage)
        {
            Message?.Invoke(nId, sMessage);
        }
    }

    public class FtpServer
    {
        public delegate void ConnectionHandler(int nId);

        public event ConnectionHandler NewConnection;
        public event ConnectionHandler ConnectionClosed;

        /// <summary>Address announced in PASV replies; empty for the local one.</summary>
        public string FTPNatIP { get; set; }
        /// <summary>Seconds a connection may stay idle before it is closed.</summary>
        public int ReceiveTimeout { get; set; }
        /// <summary>Seconds; FubarDev has no separate send timeout, so this is kept only.</summary>
        public int SendTimeout { get; set; }

        private readonly IFileSystemClassFactory fileSystemClassFactory;
        private ServiceProvider services;
        private IFtpServerHost host;
        private int lastId;

        public FtpServer(IFileSystemClassFactory fileSystemClassFactory)
        {
            this.fileSystemClassFactory = fileSystemClassFactory;
        }

        public void Start(int port)
        {
            var collection = new ServiceCollection();
            collection.AddFtpServer(fileSystemClassFactory.Configure);
            collection.Configure<FtpServerOptions>(o => o.Port = port);
            if (ReceiveTimeout > 0)
                collection.Configure<FtpConnectionOptions>(o => o.InactivityTimeout = TimeSpan.FromSeconds(ReceiveTimeout));
            if (!string.IsNullOrEmpty(FTPNatIP))
                collection.Configure<SimplePasvOptions>(o => o.PublicAddress = IPAddress.Parse(FTPNatIP));
            services = collection.BuildServiceProvider();
            services.GetRequiredService<IFtpServer>().ConfigureConnection += OnConnection;
            host = services.GetRequiredService<IFtpServerHost>();
            host.StartAsync(CancellationToken.None).Wait();
            FtpServerMessageHandler.SendMessage(0, "FTP server started on port " + port);
        }

        public void Stop()
        {
            if (host == null)
                return;
            host.StopAsync(CancellationToken.None).Wait();
            services.Dispose();
            host = null;
            FtpServerMessageHandler.SendMessage(0, "FTP server stopped");
        }

        private void OnConnection(object sender, ConnectionEventArgs e)
        {
            int id = Interlocked.Increment(ref lastId);
            e.Connection.CancellationToken.Register(() =>
            {
                FtpServerMessageHandler.SendMessage(id, "Connection closed");
                ConnectionClosed?.Invoke(id);
            });
            FtpServerMessageHandler.SendMessage(id, "New connection from " + e.Connection.RemoteEndPoint);
            NewConnection?.Invoke(id);
        }
    }
}
