/*
 * Keeps the in-process lists of incoming and outgoing file transfers and talks to peers over plain
 * HTTP on NetworkConstants.RemotePluginListenerPort. Outgoing transfers are announced to the
 * recipient with /incoming and withdrawn with /cancel. Incoming transfers are checked by asking
 * the sender for its transfer list as XML. The static constructor starts a background thread that,
 * every 15 seconds, re-announces pending outgoing transfers, drops those whose file is gone, and
 * drops pending incoming transfers the sender no longer reports. An IP-to-hostname map, filled
 * from GET_HOST_INFO replies, lets dialogs show a name instead of an address, and UI changes are
 * posted through AppSession.BeginInvoke.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Runtime.Serialization;
using System.Threading;
using System.Xml;
using System.Xml.Linq;
using log4net;

namespace Ixledor.ui.FileTransfer
{
    public partial class FileTransfer
    {
        protected static readonly ILog log = LogManager.GetLogger(typeof(FileTransfer));

        /// <summary>
        /// Open FileTransferDialog instances by transfer id; RemoveDialog locks this dictionary
        /// before removing from it.
        /// </summary>
        private static readonly Dictionary<Guid, FileTransferDialog> TransferDialogs =
            new Dictionary<Guid, FileTransferDialog>();

        /// <summary>
        /// Both stores are created in the static constructor and shared by Checker and the public
        /// methods.
        /// </summary>
        private static IncomingTransferStore _incomingTransfers;
        private static OutgoingTransferStore _outgoingTransfers;
        /// <summary>
        /// Maps a peer IP to the host name it reported. RegisterHostname writes it,
        /// GetHostInformation calls RegisterHostname, and LookupHostname reads it.
        /// </summary>
        private static Dictionary<String, String> _ipToHostname = new Dictionary<String, String>();  

        /// <summary>
        /// Field initializers run before this body, and the stores are assigned before the checker
        /// thread starts, because Checker reads them straight away.
        /// </summary>
        static FileTransfer()
        {
            _outgoingTransfers = new OutgoingTransferStore();
            _incomingTransfers = new IncomingTransferStore();

            Thread checker = new Thread(Checker);
            checker.Name = "FT-Cleaner";
            // A background thread does not keep the process alive, which matters because the loop
            // in Checker never ends on its own.
            checker.IsBackground = true;
            checker.Start();
        }

        public static void RegisterHostname(String ip, String hostname)
        {
            try
            {
                // The indexer overwrites any earlier name for the same IP; a null IP throws and is
                // only logged.
                _ipToHostname[ip] = hostname;
            }
            catch (Exception e)
            {
                log.Error("Error registering hostname", e);   
            }
        }

        public static void DeregisterHostname(String ip)
        {
            // An IP that was never registered is ignored.
            if (_ipToHostname.ContainsKey(ip))
            {
                _ipToHostname.Remove(ip);
            }
        }

        public static String LookupHostname(String ip)
        {
            // Returns null for an IP never registered or already deregistered; FileTransferDialog
            // then shows the IP itself.
            if (_ipToHostname.ContainsKey(ip))
            {
                return _ipToHostname[ip];
            }
            else
                return null;   
        }

        /// <summary>
        /// Gets a list of incoming FT_TransferInformation objects that have been initiated by the host with
        /// IP of 'IP'
        /// </summary>
        public static List<FT_TransferInformation> incomingTransfersFromIP(String IP)
        {
            return _incomingTransfers.getListFromIP(IP);
        }

        /// <summary>
        /// Returns a list of outgoing transfers for <param name="IP">IP</param>
        /// </summary>
        public static List<FT_TransferInformation> outgoingTransfersForIP(String IP)
        {
            return _outgoingTransfers.getListFromIP(IP);
        }

        /// <summary>
        /// Returns all outgoing file transfers for all recipients
        /// </summary>
        public static List<FT_TransferInformation> outgoingTransfers()
        {
            return _outgoingTransfers.getList();
        }

        /// <summary>
        /// Returns all incoming file transfers from all hosts
        /// </summary>
        public static List<FT_TransferInformation> incomingTransfers()
        {
            return _incomingTransfers.getList();
        }

        /// <summary>
        /// Asks the sender for one transfer by id (the URL ends in /id= followed by the Guid) and
        /// returns it, or null when the peer does not list it or cannot be reached.
        /// </summary>
        private static FT_TransferInformation getTransferInformation(String ip, Guid key)
        {
            Dictionary<Guid, FT_TransferInformation> dict =  getTransferInformation(ip, key.ToString());
            FT_TransferInformation info;
            dict.TryGetValue(key, out info);
            return info;
        }

        /// <summary>
        /// Without a key the peer is asked for every transfer it holds; Checker uses this once per
        /// sender host on each pass.
        /// </summary>
        private static Dictionary<Guid, FT_TransferInformation> getTransferInformation(String ip)
        {
            return getTransferInformation(ip, null);
        }

        /// <summary>
        /// Builds a map from transfer id to the info a peer reports. The reply is an XML document
        /// whose root holds Transfer elements with TransferID, FileName, Size and Recipient
        /// children. Network and XML failures end in an empty or partial map rather than an
        /// exception, so an unreachable peer looks the same as one with no transfers.
        /// </summary>
        private static Dictionary<Guid, FT_TransferInformation> getTransferInformation(String ip, String key)
        {
            Dictionary<Guid, FT_TransferInformation> dic = new Dictionary<Guid, FT_TransferInformation>();

            int port = NetworkConstants.RemotePluginListenerPort;
            // Stays empty if the request fails, which makes the parsing below be skipped.
            String response = String.Empty;

            try
            {
                StreamReader reader = null;
                Stream stream = null;
                WebResponse webResponse = null;
                try
                {
                    String url = "http://" + ip + ":" + port;
                    if (key != null) url += "/id=" + key;

                    WebRequest request = WebRequest.Create(url);
                    request.Proxy = null;
                    // Timeout does not hold for an asynchronous request on .NET Framework, so one
                    // still unanswered after the 2000 ms wait below is aborted. EndGetResponse then
                    // throws, and any exception here is swallowed, leaving response empty.
                    request.Timeout = 2000;
                    IAsyncResult result = request.BeginGetResponse(null, null);
                    if (!result.AsyncWaitHandle.WaitOne(2000, true)) request.Abort();
                    webResponse = request.EndGetResponse(result);
                    stream = webResponse.GetResponseStream();
                    reader = new StreamReader(stream);
                    response = reader.ReadToEnd();
                }
                catch (Exception)
                {
                    
                }
                finally
                {
                    try
                    {
                        // Each close has its own guard, so a failure in one still lets the others
                        // run.
                        if (reader != null) reader.Close();
                    }
                    catch (Exception) { }
                    try
                    {
                        if (stream != null) stream.Close();
                    }
                    catch (Exception) { }
                    try
                    {
                        if (webResponse != null) webResponse.Close();
                    }
                    catch (Exception) { }

                }
                
                    if (!String.IsNullOrEmpty(response))
                    {
                        XElement element;
                        // A reply that carries a DTD makes the reader throw an XmlException, which
                        // the outer catch logs.
                        using (XmlReader xmlReader = XmlReader.Create(new StringReader(response),
                                   new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
                        {
                            element = XElement.Load(xmlReader);
                        }

                        // Only direct Transfer children of the root are read.
                        foreach (var child in element.Elements(XName.Get("Transfer")))
                        {
                            // Each entry is parsed on its own. A missing child element, a bad
                            // Guid, a Size that is not an unsigned number, or a repeated
                            // TransferID skips only that entry and logs it at debug level.
                            try
                            {
                                
                                // The constructor's fresh Guid is replaced by the reported one.
                                // SenderIP is the queried host, not a value from the reply, and
                                // Status is left at its default.
                                FT_TransferInformation info = new FT_TransferInformation
                                                                  {
                                                                      TransferId = new Guid(child.Element(XName.Get("TransferID")).Value.ToString()),
                                                                      FileShortName = child.Element(XName.Get("FileName")).Value.ToString(),
                                                                      FileSize = ulong.Parse(child.Element(XName.Get("Size")).Value.ToString()),
                                                                      RecipientIP = child.Element(XName.Get("Recipient")).Value.ToString(),
                                                                      SenderIP = ip
                                                                  };
                                dic.Add(info.TransferId, info);
                                
                            }
                            catch (Exception e)
                            {
                                log.Debug("Can't parse XML doc", e);
                            }
                        }
                    }
                    return dic;
                
            }
            catch (Exception e)
            {
                // Reached for malformed XML, which fails before the loop, so dic is still empty
                // here.
                log.Error("FileTransferException", e);
            }
            return dic;
        }

        /// <summary>
        /// Asks a peer for GET_HOST_INFO and returns its name, version and OS type together with
        /// the port used. Returns null if the peer is unreachable or does not answer RESPONSE=OK. A
        /// successful reply that includes a NAME also records it through RegisterHostname.
        /// </summary>
        public static HostInformation GetHostInformation(String ip)
        {
            int port = NetworkConstants.RemotePluginListenerPort;

            String response = String.Empty;

            try
            {
                StreamReader reader = null;
                Stream stream = null;
                WebResponse webResponse = null;

                try
                {
                    WebRequest request = WebRequest.Create("http://" + ip + ":" + port + "/GET_HOST_INFO");
                    request.Proxy = null;
                    request.Timeout = 2000;
                    // Same bounded 2000 ms wait as in getTransferInformation.
                    IAsyncResult result = request.BeginGetResponse(null, null);
                    if (!result.AsyncWaitHandle.WaitOne(2000, true)) request.Abort();
                    webResponse = request.EndGetResponse(result);
                    stream = webResponse.GetResponseStream();
                    reader = new StreamReader(stream);
                    response = reader.ReadToEnd();
                }
                catch (Exception)
                {
                    
                }
                finally
                {
                    try
                    {
                        if (reader != null) reader.Close();
                    }
                    catch (Exception)
                    {
                    }
                    try
                    {
                        if (stream != null) stream.Close();
                    }
                    catch (Exception)
                    {
                    }
                    try
                    {
                        if (webResponse != null) webResponse.Close();
                    }
                    catch (Exception)
                    {
                    }
                }

                if (!String.IsNullOrEmpty(response))
                {
                    // The reply is one KEY=VALUE pair per line, for example NAME=desk and
                    // RESPONSE=OK. Lines are trimmed, so \r\n endings also work. A line with no
                    // '=' or with more than one, such as A=b=c, is dropped.
                    String[] entries = response.Split('\n');
                    Dictionary<String, String> data = new Dictionary<string, string>();
                    foreach (String line in entries)
                    {
                        String _line = line.Trim();
                        String[] parts = _line.Split('=');
                        if (parts.Length == 2)
                        {
                            // A key repeated in the reply makes Add throw, and the outer catch
                            // then returns null.
                            data.Add(parts[0], parts[1]);
                        }
                    }
                    // A reply without a RESPONSE line throws KeyNotFoundException here, which also
                    // ends in the logged error and null.
                    if (data["RESPONSE"] == "OK")
                    {
                        HostInformation info = new HostInformation();
                        // A missing NAME, FT_VERSION or OS_TYPE leaves the matching field null.
                        data.TryGetValue("NAME", out info.HostName);
                        data.TryGetValue("FT_VERSION", out info.Version);
                        data.TryGetValue("OS_TYPE", out info.OSType);

                        if (!String.IsNullOrEmpty(info.HostName))
                        {
                            RegisterHostname(ip, info.HostName);
                        }

                        info.Port = port;

                        return info; 
                    }

                }

            }
            catch (Exception e)
            {
                log.Error("FileTransferException",e);
            }
            
            return null;
        }

        /// <summary>
        /// Add a new outgoing file transfer
        /// </summary>
        public static void AddOutgoingFile(FT_TransferInformation ft)
        {
            // The UI callback below is posted even when the store does not add the entry; only the
            // network announcement depends on the result.
            bool added = _outgoingTransfers.add(ft);

            AppSession si = AppSession.getInstance();
            // BeginInvoke queues the callback and returns without waiting for it.
            si.BeginInvoke(new UiCallback(onFileTransferLinkChanged));

            if (added)
            {
                // The announcement goes out at once instead of waiting for the next Checker pass.
                pingRemote(ft);
            }
        }

        /// <summary>
        /// Tells the recipient that a file is waiting. The file name is escaped into the query, so
        /// the recipient reads it whole. With the 500 ms timeout, a peer that is slow or down is
        /// only logged and never retried here. Checker calls this again every cycle while the
        /// transfer is still pending.
        /// </summary>
        private static void pingRemote(FT_TransferInformation ft)
        {
            // Closed in finally so the connection is released even when the request fails; the
            // response body is never read.
            HttpWebResponse response = null;

            try
            {
                // For example, a file named "a b.txt" is sent as filename=a%20b.txt.
                String uriString = "http://" + ft.RecipientIP +
                                   ":" + NetworkConstants.RemotePluginListenerPort +
                                   "/incoming" +
                                   "?transferId=" + ft.TransferId +
                                   "&filesize=" + ft.FileSize +
                                   "&filename=" + Uri.EscapeDataString(ft.FileShortName);
                var request = (HttpWebRequest) WebRequest.Create(uriString);
                request.Method = "GET";
                request.Timeout = 500;
                request.Proxy = null;
                response = (HttpWebResponse) request.GetResponse();
            }
            catch (Exception e)
            {
                log.Error("Recipient is not active: " + ft.RecipientIP, e);
            }
            finally
            {
                if (response != null) response.Close();
            }
        }

        public static void AddIncomingFile(FT_TransferInformation ft)
        {
            // The UI is told only when the store accepted the new entry.
            bool added = _incomingTransfers.add(ft);

            if (added)
            {
               AppSession si = AppSession.getInstance();
               si.BeginInvoke(new UiCallback(() => onFileTransferLinkChanged(ft)));               
            }
        }

        public static void StopTransfer(Guid id)
        {
            // An incoming transfer with this id is passed to TransferManagerDialog.StopDownload.
            FT_TransferInformation ft = _incomingTransfers.getById(id);
            if (ft != null)
            {
                TransferManagerDialog.StopDownload(ft);
            }
            ft = _outgoingTransfers.getById(id);
        }

        public static void CancelTransfer(FT_TransferInformation ft)
        {
            // Set before contacting the recipient, so Checker, which handles only PENDING entries,
            // stops re-announcing this transfer even while the request below blocks.
            ft.Status = FT_Status.REJECTED;
            HttpWebResponse response = null;

            try
            {
                String uriString = "http://" + ft.RecipientIP +
                                   ":" + NetworkConstants.RemotePluginListenerPort +
                                   "/cancel" +
                                   "?transferId=" + ft.TransferId;
                var request = (HttpWebRequest)WebRequest.Create(uriString);
                request.Method = "GET";
                request.Timeout = 500;
                request.Proxy = null;
                response = (HttpWebResponse)request.GetResponse();
            }
            catch (Exception e)
            {
                log.Error("Recipient is not active: " + ft.RecipientIP, e);
            }
            finally
            {
                if (response != null) response.Close();
            }

            // Removed from the store whether or not the recipient answered.
            RemoveOutgoingFile(ft);
        }

        public static void DeclineTransfer(FT_TransferInformation ft)
        {
            HttpWebResponse response = null;

            try
            {
                // The cancel goes to the sender, the peer that offered the file.
                String uriString = "http://" + ft.SenderIP +
                                   ":" + NetworkConstants.RemotePluginListenerPort +
                                   "/cancel" +
                                   "?transferId=" + ft.TransferId;
                var request = (HttpWebRequest)WebRequest.Create(uriString);
                request.Method = "GET";
                request.Timeout = 500;
                request.Proxy = null;
                response = (HttpWebResponse)request.GetResponse();
            }
            catch (Exception e)
            {
                log.Error("Recipient is not active: " + ft.SenderIP, e);
            }
            finally
            {
                if (response != null) response.Close();
            }

            // Removed whether or not the sender answered; RemoveIncomingFile also posts a UI
            // refresh.
            RemoveIncomingFile(ft);
        }

        public static void RemoveIncomingFile(FT_TransferInformation ft)
        {
            _incomingTransfers.remove(ft);

            AppSession.getInstance().BeginInvoke(new UiCallback(() => onFileTransferLinkChanged(ft)));
        }

        public static void RemoveOutgoingFile(FT_TransferInformation ft)
        {
            // Unlike RemoveIncomingFile, this posts no UI refresh.
            _outgoingTransfers.remove(ft);
        }

        /// <summary>
        /// Never returns. Each pass handles outgoing transfers, then incoming ones, then sleeps 15
        /// seconds, so a pending transfer is re-announced once per 15 seconds plus the time the
        /// pass takes.
        /// </summary>
        private static void Checker()
        {
            while (true)
            {
                //Loop through each outgoing transfer
                foreach (String host in _outgoingTransfers.keys())
                {
                    List<FT_TransferInformation> transfers = _outgoingTransfers.getListFromIP(host);
                    foreach (FT_TransferInformation ft in transfers)
                    {
                        // Status and file checks run under the transfer's own lock. The ping at
                        // the end of the iteration runs after the lock is released, so a slow peer
                        // does not hold it.
                        lock (ft)
                        {
                            if (ft.Status != FT_Status.PENDING) continue;
                            // A source file deleted after the transfer was offered ends the
                            // transfer here, without a /cancel to the recipient.
                            if (!File.Exists(ft.FileName))
                            {
                                //File was deleted before it was sent
                                RemoveOutgoingFile(ft);
                                continue; //Don't process the files that don't exist
                            }
                        }
                        pingRemote(ft);
                    }
                }

                //Loop through each incoming transfer
                foreach (String host in _incomingTransfers.keys())
                {
                    // One request per sender host on each pass. If the host is unreachable the map
                    // is empty, so every pending transfer from it is removed below in this same
                    // pass.
                    Dictionary<Guid, FT_TransferInformation> idict = getTransferInformation(host);
                    List<FT_TransferInformation> incomingTransfresFromSender = _incomingTransfers.getListFromIP(host);

                    foreach (FT_TransferInformation ft in incomingTransfresFromSender)
                    {
                        lock (ft)
                        {
                            if (ft.Status != FT_Status.PENDING) //Don't bother with these status
                                continue; //Process the rest of the transfers
                            FT_TransferInformation newTransfer = null;
                            idict.TryGetValue(ft.TransferId, out newTransfer);
                            // Missing from the sender's list, whether it was cancelled there or
                            // the sender did not answer.
                            if (newTransfer == null)
                            {
                                log.Debug("Remote service is not reporting existance of transfer: " + ft.TransferId.ToString());
                                RemoveIncomingFile(ft);
                                continue;
                            }
                            // Only FAILURE is copied from the sender; other remote statuses leave
                            // the local one unchanged.
                            if (newTransfer.Status == FT_Status.FAILURE)
                            {
                                ft.Status = FT_Status.FAILURE;
                            }
                        }
                    }
                }

                Thread.Sleep(15000);
            }
        }

        /// <summary>
        /// Called by a closing FileTransferDialog on a worker thread; an unknown id is ignored.
        /// </summary>
        internal static void RemoveDialog(FT_TransferInformation ft)
        {
            lock (TransferDialogs)
            {
                if (TransferDialogs.ContainsKey(ft.TransferId))
                {
                    TransferDialogs.Remove(ft.TransferId);
                }
            }
        }

        /// <summary>
        /// Declines every incoming transfer and cancels every outgoing one, whatever its status.
        /// Each call makes a network request with a 500 ms timeout while the store's lock is held,
        /// so many unreachable peers can make this take several seconds.
        /// </summary>
        internal static void ClearAllTransfers()
        {
            lock (_incomingTransfers)
            {
                List<FT_TransferInformation> transfers = _incomingTransfers.getList();
                foreach (FT_TransferInformation ft in transfers)
                {
                    DeclineTransfer(ft);
                }
            }

            lock (_outgoingTransfers)
            {
                List<FT_TransferInformation> transfers = _outgoingTransfers.getList();
                foreach (FT_TransferInformation ft in transfers)
                {
                    CancelTransfer(ft);
                }
            }
        }

        /// <summary>
        /// Works like ClearAllTransfers but only on COMPLETE, FAILURE and REJECTED entries. Peers
        /// still receive a /cancel for each entry removed.
        /// </summary>
        internal static void ClearFinishedTransfers()
        {
            lock (_incomingTransfers)
            {
                List<FT_TransferInformation> transfers = _incomingTransfers.getList();
                foreach (FT_TransferInformation ft in transfers)
                {
                    if (ft.Status == FT_Status.COMPLETE || ft.Status == FT_Status.FAILURE || ft.Status == FT_Status.REJECTED)
                    {
                        DeclineTransfer(ft);
                    }
                }
            }

            lock (_outgoingTransfers)
            {
                List<FT_TransferInformation> transfers = _outgoingTransfers.getList();
                foreach (FT_TransferInformation ft in transfers)
                {
                    if (ft.Status == FT_Status.COMPLETE || ft.Status == FT_Status.FAILURE || ft.Status == FT_Status.REJECTED)
                    {
                        CancelTransfer(ft);
                    }
                }
            }

        }

        #region invokes
        /// <summary>
        /// Parameterless delegate passed to AppSession.BeginInvoke.
        /// </summary>
        private delegate void UiCallback();

        private static void onFileTransferLinkChanged()
        {
            TransferManagerDialog.ShowTransferManagerDialog();
        }
        #endregion

        private partial class TransferStoreBase
        {
            /// <summary>
            /// Transfers grouped first by host string, then by transfer id.
            /// </summary>
            private Dictionary<String, Dictionary<Guid, FT_TransferInformation>> _transfers =
                new Dictionary<String, Dictionary<Guid, FT_TransferInformation>>();
        }

        private sealed class IncomingTransferStore : TransferStoreBase
        {
        }

        private sealed class OutgoingTransferStore : TransferStoreBase
        {
        }
    }

    /// <summary>
    /// Describes one transfer on either side. Data-contract deserialization does not run the
    /// constructor, so a deserialized id comes from the data.
    /// </summary>
    [DataContract]
    public class FT_TransferInformation
    {
        [DataMember]
        public Guid TransferId;
        [DataMember]
        public String SenderIP;
        [DataMember]
        public String RecipientIP;
        [DataMember]
        public ulong FileSize;
        [DataMember]
        public ulong BytesSent;
        [DataMember]
        public FT_Status Status;
        [DataMember]
        public String FileName;
        [DataMember]
        public String HostName;
        [DataMember]
        public String FileShortName;

        /// <summary>
        /// Every new instance gets a fresh random id; getTransferInformation overwrites it with the
        /// reported one.
        /// </summary>
        public FT_TransferInformation()
        {
            TransferId = Guid.NewGuid();
        }

        /// <summary>
        /// Equality uses only TransferId, so two objects with the same id but a different status or
        /// file name compare equal; GetHashCode matches this.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is FT_TransferInformation))
            {
                return false;
            }

            FT_TransferInformation ft = obj as FT_TransferInformation;

            return TransferId.Equals(ft.TransferId);
        }


        public override int GetHashCode()
        {
            return TransferId.GetHashCode();
        }
       
    }

    

}
