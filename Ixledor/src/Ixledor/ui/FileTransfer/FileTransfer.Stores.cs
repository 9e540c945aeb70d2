using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixledor.ui.FileTransfer
{
    public partial class FileTransfer
    {
        /// <summary>
        /// Runs on the UI thread: closes the offer dialog of a transfer that left the incoming
        /// store, then refreshes the transfer manager.
        /// </summary>
        private static void onFileTransferLinkChanged(FT_TransferInformation ft)
        {
            FileTransferDialog dialog;
            lock (TransferDialogs)
            {
                TransferDialogs.TryGetValue(ft.TransferId, out dialog);
            }
            if (dialog != null && _incomingTransfers.getById(ft.TransferId) == null)
            {
                dialog.Close();
            }
            TransferManagerDialog.ShowTransferManagerDialog();
        }

        /// <summary>
        /// Opens the offer dialog of a pending incoming transfer unless it is open already.
        /// </summary>
        internal static void ShowTransferDialog(FT_TransferInformation ft)
        {
            FileTransferDialog dialog;
            lock (TransferDialogs)
            {
                if (TransferDialogs.ContainsKey(ft.TransferId)) return;
                dialog = new FileTransferDialog(ft);
                TransferDialogs.Add(ft.TransferId, dialog);
            }
            dialog.Show();
        }

        private partial class TransferStoreBase
        {
            /// <summary>
            /// The peer of an incoming transfer is its sender, of an outgoing one its recipient.
            /// </summary>
            private String peer(FT_TransferInformation ft)
            {
                return this is IncomingTransferStore ? ft.SenderIP : ft.RecipientIP;
            }

            /// <summary>
            /// False when the peer already has a transfer with this id.
            /// </summary>
            public bool add(FT_TransferInformation ft)
            {
                lock (this)
                {
                    Dictionary<Guid, FT_TransferInformation> fromPeer;
                    if (!_transfers.TryGetValue(peer(ft), out fromPeer))
                    {
                        fromPeer = new Dictionary<Guid, FT_TransferInformation>();
                        _transfers.Add(peer(ft), fromPeer);
                    }
                    if (fromPeer.ContainsKey(ft.TransferId)) return false;
                    fromPeer.Add(ft.TransferId, ft);
                    return true;
                }
            }

            public void remove(FT_TransferInformation ft)
            {
                lock (this)
                {
                    Dictionary<Guid, FT_TransferInformation> fromPeer;
                    if (!_transfers.TryGetValue(peer(ft), out fromPeer)) return;
                    fromPeer.Remove(ft.TransferId);
                    if (fromPeer.Count == 0) _transfers.Remove(peer(ft));
                }
            }

            public FT_TransferInformation getById(Guid id)
            {
                lock (this)
                {
                    foreach (Dictionary<Guid, FT_TransferInformation> fromPeer in _transfers.Values)
                    {
                        FT_TransferInformation ft;
                        if (fromPeer.TryGetValue(id, out ft)) return ft;
                    }
                    return null;
                }
            }

            public List<FT_TransferInformation> getListFromIP(String ip)
            {
                lock (this)
                {
                    Dictionary<Guid, FT_TransferInformation> fromPeer;
                    return _transfers.TryGetValue(ip, out fromPeer)
                        ? new List<FT_TransferInformation>(fromPeer.Values)
                        : new List<FT_TransferInformation>();
                }
            }

            public List<FT_TransferInformation> getList()
            {
                lock (this)
                {
                    return _transfers.Values.SelectMany(fromPeer => fromPeer.Values).ToList();
                }
            }

            /// <summary>
            /// A copy, so the caller can walk it while transfers come and go.
            /// </summary>
            public IEnumerable<String> keys()
            {
                lock (this)
                {
                    return new List<String>(_transfers.Keys);
                }
            }
        }
    }
}
