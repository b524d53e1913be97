// Stand-in for Tamir.SharpSsh, which no package registry serves: the FileTransferEvent delegate
// and the Scp members that ScpUploader calls. The transfer itself is handed on to SSH.NET.
using System;
using System.IO;
using Renci.SshNet;
using Renci.SshNet.Common;

namespace Tamir.SharpSsh
{
    public delegate void FileTransferEvent(string src, string dst, long transferredBytes, long totalBytes, string message);

    public class Scp
    {
        private string host;
        private string user;
        private string identityFile;
        private ScpClient client;

        public int Timeout = 10000;
        public event FileTransferEvent OnTransferStart;
        public event FileTransferEvent OnTransferProgress;
        public event FileTransferEvent OnTransferEnd;

        public Scp(string host, string user)
        {
            this.host = host;
            this.user = user;
        }

        public bool Connected
        {
            get { return client != null && client.IsConnected; }
        }

        public void AddIdentityFile(string path)
        {
            identityFile = path;
        }

        public void Connect(int port)
        {
            ConnectionInfo info = new ConnectionInfo(host, port, user,
                new PrivateKeyAuthenticationMethod(user, new PrivateKeyFile(identityFile)));
            info.Timeout = TimeSpan.FromMilliseconds(Timeout);
            client = new ScpClient(info);
            client.Connect();
        }

        public void Close()
        {
            if (client == null)
                return;
            client.Disconnect();
            client.Dispose();
            client = null;
        }

        public void Put(string localPath, string remotePath)
        {
            FileInfo file = new FileInfo(localPath);
            if (OnTransferStart != null)
                OnTransferStart(localPath, remotePath, 0, file.Length, "start");
            EventHandler<ScpUploadEventArgs> uploading = delegate(object sender, ScpUploadEventArgs e)
            {
                if (OnTransferProgress != null)
                    OnTransferProgress(localPath, remotePath, e.Uploaded, e.Size, "progress");
            };
            client.Uploading += uploading;
            try
            {
                client.Upload(file, remotePath);
            }
            finally
            {
                client.Uploading -= uploading;
            }
            if (OnTransferEnd != null)
                OnTransferEnd(localPath, remotePath, file.Length, file.Length, "end");
        }
    }
}
