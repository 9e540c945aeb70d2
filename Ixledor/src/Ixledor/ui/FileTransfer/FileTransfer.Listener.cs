using System;
using System.Configuration;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace Ixledor.ui.FileTransfer
{
    /// <summary>
    /// The peer side: answers the requests FileTransfer sends to other hosts, on the address
    /// (setting "FileTransferListenAddress") and port (NetworkConstants) from the settings.
    /// </summary>
    public partial class FileTransfer
    {
        private static HttpListener _listener;

        public static void StartListener()
        {
            String address = ConfigurationManager.AppSettings["FileTransferListenAddress"] ?? "127.0.0.1";
            _listener = new HttpListener();
            _listener.Prefixes.Add("http://" + address + ":" + NetworkConstants.RemotePluginListenerPort + "/");
            _listener.Start();
            log.Info("File transfer listener on " + address + ":" + NetworkConstants.RemotePluginListenerPort);

            Thread listener = new Thread(Listen);
            listener.Name = "FT-Listener";
            listener.IsBackground = true;
            listener.Start();
        }

        private static void Listen()
        {
            while (_listener.IsListening)
            {
                try
                {
                    // A thread each: answers wait on other peers and send whole files, which
                    // would starve the pool that HttpListener and WebRequest run on.
                    Thread answer = new Thread(Answer);
                    answer.Name = "FT-Answer";
                    answer.IsBackground = true;
                    answer.Start(_listener.GetContext());
                }
                catch (Exception e)
                {
                    log.Debug("Listener", e);
                }
            }
        }

        /// <summary>
        /// "/" or "/id=&lt;key&gt;": the outgoing transfers as XML; "/GET_HOST_INFO": KEY=VALUE
        /// lines; "/incoming": an offer; "/cancel": an offer withdrawn or declined;
        /// "/download": the file of an outgoing transfer.
        /// </summary>
        private static void Answer(object state)
        {
            HttpListenerContext context = (HttpListenerContext)state;
            HttpListenerRequest request = context.Request;
            HttpListenerResponse response = context.Response;
            try
            {
                String path = request.Url.AbsolutePath;
                String id = request.QueryString["transferId"];
                if (path == "/GET_HOST_INFO")
                {
                    Reply(response, "RESPONSE=OK\nNAME=" + Dns.GetHostName() +
                                    "\nFT_VERSION=" + typeof(FileTransfer).Assembly.GetName().Version +
                                    "\nOS_TYPE=" + Environment.OSVersion.Platform + "\n");
                }
                else if (path == "/incoming")
                {
                    FT_TransferInformation ft = new FT_TransferInformation();
                    ft.TransferId = new Guid(id);
                    ft.FileSize = ulong.Parse(request.QueryString["filesize"]);
                    ft.FileShortName = request.QueryString["filename"];
                    ft.SenderIP = request.RemoteEndPoint.Address.ToString();
                    ft.RecipientIP = request.LocalEndPoint.Address.ToString();
                    // The peer waits only 500 ms (and a request that times out keeps one of its
                    // two connections here under Mono), so it is answered before the work.
                    Reply(response, "");
                    response.Close();
                    if (LookupHostname(ft.SenderIP) == null) GetHostInformation(ft.SenderIP);
                    AddIncomingFile(ft);
                }
                else if (path == "/cancel")
                {
                    Guid transfer = new Guid(id);
                    // Answered first as above, and because a caller in this process may hold a
                    // store that Cancelled waits for (ClearAllTransfers, ClearFinishedTransfers).
                    Reply(response, "");
                    response.Close();
                    Cancelled(transfer);
                }
                else if (path == "/download")
                {
                    SendFile(new Guid(id), response);
                }
                else
                {
                    Reply(response, TransferList(path.StartsWith("/id=") ? path.Substring(4) : null));
                }
            }
            catch (Exception e)
            {
                log.Error("Can't answer " + request.Url, e);
                try
                {
                    response.StatusCode = 400;
                }
                catch (Exception) { }
            }
            finally
            {
                response.Close();
            }
        }

        private static void Reply(HttpListenerResponse response, String text)
        {
            byte[] data = Encoding.UTF8.GetBytes(text);
            response.ContentType = "text/plain; charset=utf-8";
            response.ContentLength64 = data.Length;
            response.OutputStream.Write(data, 0, data.Length);
        }

        private static String TransferList(String key)
        {
            XElement transfers = new XElement("Transfers");
            foreach (FT_TransferInformation ft in _outgoingTransfers.getList())
            {
                if (key != null && ft.TransferId.ToString() != key) continue;
                transfers.Add(new XElement("Transfer",
                                           new XElement("TransferID", ft.TransferId),
                                           new XElement("FileName", ft.FileShortName),
                                           new XElement("Size", ft.FileSize),
                                           new XElement("Recipient", ft.RecipientIP)));
            }
            return transfers.ToString();
        }

        /// <summary>
        /// From the sender: a pending offer to us is dropped. From the recipient: our pending
        /// offer is marked rejected, so the Checker stops offering it.
        /// </summary>
        private static void Cancelled(Guid id)
        {
            FT_TransferInformation ft = _incomingTransfers.getById(id);
            if (ft != null && ft.Status == FT_Status.PENDING)
            {
                RemoveIncomingFile(ft);
            }
            ft = _outgoingTransfers.getById(id);
            if (ft != null)
            {
                lock (ft)
                {
                    if (ft.Status == FT_Status.PENDING) ft.Status = FT_Status.REJECTED;
                }
            }
        }

        private static void SendFile(Guid id, HttpListenerResponse response)
        {
            FT_TransferInformation ft = _outgoingTransfers.getById(id);
            if (ft == null || ft.Status == FT_Status.REJECTED)
            {
                response.StatusCode = 404;
                return;
            }
            ft.Status = FT_Status.TRANSFERRING;
            ft.BytesSent = 0;
            try
            {
                using (FileStream file = File.OpenRead(ft.FileName))
                {
                    response.ContentLength64 = file.Length;
                    byte[] buffer = new byte[65536];
                    int read;
                    while ((read = file.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        response.OutputStream.Write(buffer, 0, read);
                        ft.BytesSent += (ulong)read;
                    }
                }
                ft.Status = FT_Status.COMPLETE;
            }
            catch (Exception)
            {
                ft.Status = FT_Status.FAILURE;
                throw;
            }
        }
    }
}
