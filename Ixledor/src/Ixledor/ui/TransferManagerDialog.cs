/*
 * Keeps one shared transfer window and fetches incoming files over HTTP from the sender's plugin
 * listener. The window is built on first use and rebuilt after it is disposed. A one-second timer
 * and the clear buttons both redraw it from the FileTransfer lists. Download starts a background
 * thread running Receive, which registers its request in Downloads so StopDownload can abort it
 * from another thread, and removes it when done. The Status field of the FT_TransferInformation is
 * the only result a caller sees.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using Ixledor.Library;
using Ixledor.ui.FileTransfer;
using log4net;

namespace Ixledor.ui
{
    /// <summary>
    /// The window listing every transfer, and the receiving side's downloads.
    /// </summary>
    public static class TransferManagerDialog
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(TransferManagerDialog));
        /// <summary>
        /// Maps a transfer id to its in-flight request. Worker threads add and remove entries and
        /// StopDownload reads them, so every access takes the dictionary's lock.
        /// </summary>
        private static readonly Dictionary<Guid, HttpWebRequest> Downloads = new Dictionary<Guid, HttpWebRequest>();
        private static Form _window;
        private static ListView _list;

        /// <summary>
        /// Shows the window with the current transfers and opens the offer dialog of each pending
        /// incoming transfer that has none.
        /// </summary>
        public static void ShowTransferManagerDialog()
        {
            if (_window == null || _window.IsDisposed)
            {
                BuildWindow();
            }
            RefreshList();
            if (!_window.Visible) _window.Show();

            foreach (FT_TransferInformation ft in FileTransfer.FileTransfer.incomingTransfers())
            {
                if (ft.Status == FT_Status.PENDING) FileTransfer.FileTransfer.ShowTransferDialog(ft);
            }
        }

        /// <summary>
        /// Fetches the file from its sender into path on a worker thread. The status is
        /// TRANSFERRING when this returns, then COMPLETE, FAILURE, or REJECTED when stopped.
        /// </summary>
        public static void Download(FT_TransferInformation ft, String path)
        {
            // These are set before the thread starts, so the caller and the list already see
            // TRANSFERRING and the target path.
            ft.Status = FT_Status.TRANSFERRING;
            ft.FileName = path;
            Thread t = new Thread(() => Receive(ft, path));
            t.Name = "FT-Download";
            t.IsBackground = true;
            t.Start();
        }

        public static void StopDownload(FT_TransferInformation ft)
        {
            HttpWebRequest request;
            lock (Downloads)
            {
                Downloads.TryGetValue(ft.TransferId, out request);
            }
            // With no entry, the worker has either not registered its request yet or has already
            // finished, and nothing changes.
            if (request != null)
            {
                // REJECTED is set before Abort so that Receive's catch, which only turns
                // TRANSFERRING into FAILURE, leaves it in place.
                ft.Status = FT_Status.REJECTED;
                request.Abort();
            }
        }

        private static void Receive(FT_TransferInformation ft, String path)
        {
            var request = (HttpWebRequest)WebRequest.Create("http://" + ft.SenderIP + ":" +
                                                            NetworkConstants.RemotePluginListenerPort +
                                                            "/download?transferId=" + ft.TransferId);
            // With no proxy, the request goes straight to the sender's address instead of through
            // a configured system proxy.
            request.Proxy = null;
            lock (Downloads)
            {
                Downloads[ft.TransferId] = request;
            }
            try
            {
                // BytesSent counts the bytes received here and drives the Done column.
                ft.BytesSent = 0;
                using (WebResponse response = request.GetResponse())
                using (Stream stream = response.GetResponseStream())
                using (FileStream file = File.Create(path))
                {
                    byte[] buffer = new byte[65536];
                    int read;
                    while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        file.Write(buffer, 0, read);
                        ft.BytesSent += (ulong)read;
                    }
                }
                // Only a byte count equal to FileSize counts as success: with FileSize 1000, a
                // stream that ends after 600 bytes gives FAILURE.
                ft.Status = ft.BytesSent == ft.FileSize ? FT_Status.COMPLETE : FT_Status.FAILURE;
            }
            catch (Exception e)
            {
                // An error answer holds its connection until closed.
                if (e is WebException && ((WebException)e).Response != null) ((WebException)e).Response.Close();
                log.Error("Download of " + ft.FileShortName + " from " + ft.SenderIP + " failed", e);
                // An abort also lands here; this check keeps the REJECTED set by StopDownload
                // instead of overwriting it.
                if (ft.Status == FT_Status.TRANSFERRING) ft.Status = FT_Status.FAILURE;
            }
            finally
            {
                lock (Downloads)
                {
                    // Removing the entry in finally means a later StopDownload finds nothing,
                    // whatever the outcome.
                    Downloads.Remove(ft.TransferId);
                }
            }
        }

        private static void BuildWindow()
        {
            _window = new Form();
            _window.Text = ThemeProvider.GetTheme().NameShort + " File Transfers";
            _window.ClientSize = new Size(560, 260);
            _window.StartPosition = FormStartPosition.CenterScreen;

            _list = new ListView();
            _list.View = View.Details;
            _list.FullRowSelect = true;
            _list.Dock = DockStyle.Fill;
            foreach (String column in new[] { "File", "Size", "Host", "Direction", "Status", "Done" })
            {
                _list.Columns.Add(column, column == "File" ? 180 : 75);
            }

            FlowLayoutPanel buttons = new FlowLayoutPanel();
            buttons.Dock = DockStyle.Bottom;
            buttons.AutoSize = true;
            // Right-to-left flow puts Clear all, which is added first, at the right edge.
            buttons.FlowDirection = FlowDirection.RightToLeft;
            buttons.Controls.Add(NewButton("Clear all", FileTransfer.FileTransfer.ClearAllTransfers));
            buttons.Controls.Add(NewButton("Clear finished", FileTransfer.FileTransfer.ClearFinishedTransfers));

            _window.Controls.Add(_list);
            _window.Controls.Add(buttons);

            // A Windows Forms timer ticks on the UI thread, so RefreshList can touch the list
            // directly; disposing the timer on close stops the ticks.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 1000;
            timer.Tick += (s, e) => RefreshList();
            timer.Start();
            _window.FormClosed += (s, e) => timer.Dispose();
        }

        /// <summary>
        /// Clearing tells every peer, so it runs off the UI thread and refreshes when done.
        /// </summary>
        private static Button NewButton(String text, ThreadStart clear)
        {
            Button button = new Button();
            button.Text = text;
            button.AutoSize = true;
            button.Click += (s, e) =>
            {
                // The window is captured at click time, so the worker refreshes the window that
                // was clicked even if _window is later replaced.
                Form window = _window;
                Thread t = new Thread(() =>
                {
                    clear();
                    // BeginInvoke moves the refresh onto the window's UI thread.
                    if (!window.IsDisposed) window.BeginInvoke(new MethodInvoker(RefreshList));
                });
                t.Name = "FT-Clear";
                t.IsBackground = true;
                t.Start();
            };
            return button;
        }

        private static void RefreshList()
        {
            // Does nothing before the window is built or after it is disposed.
            if (_list == null || _list.IsDisposed) return;
            // Rows are rebuilt from scratch on every call, outgoing first, between BeginUpdate and
            // EndUpdate so the list redraws only once.
            _list.BeginUpdate();
            _list.Items.Clear();
            foreach (FT_TransferInformation ft in FileTransfer.FileTransfer.outgoingTransfers())
            {
                AddRow(ft, ft.RecipientIP, "Sending");
            }
            foreach (FT_TransferInformation ft in FileTransfer.FileTransfer.incomingTransfers())
            {
                AddRow(ft, ft.SenderIP, "Receiving");
            }
            _list.EndUpdate();
        }

        private static void AddRow(FT_TransferInformation ft, String ip, String direction)
        {
            // Falls back to the raw IP when no host name is known.
            String host = FileTransfer.FileTransfer.LookupHostname(ip) ?? ip;
            // An empty file shows 100% and avoids dividing by zero. Otherwise integer division
            // truncates, so 512 of 2048 bytes shows 25 and 2047 of 2048 shows 99.
            ulong percent = ft.FileSize == 0 ? 100 : ft.BytesSent * 100 / ft.FileSize;
            _list.Items.Add(new ListViewItem(new[]
                                                 {
                                                     Path.GetFileName(ft.FileShortName),
                                                     FileFunctions.getFormattedFileSize(ft.FileSize),
                                                     host, direction, ft.Status.ToString(), percent + "%"
                                                 }));
        }
    }
}
