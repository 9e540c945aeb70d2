using System;
using System.Threading;
using System.Windows.Forms;
using log4net;
using Ixledor.ui.FileTransfer;

namespace Scannify.Scanner
{
    public delegate void ScanningHandler(bool scanning);

    /// <summary>
    /// Asks a client's file-share listener for its host information on a background thread and
    /// adds the ServiceIxledorFileShare tile when it answers, or removes it when it does not. The
    /// item's scanning handler is told when the scan starts and ends.
    /// </summary>
    internal static class FileShareScanner
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(FileShareScanner));

        public static void Scan(DeviceListItem item, string ip)
        {
            ScanningHandler handler = item.GetScanningHandler();
            Thread t = new Thread(delegate()
            {
                handler(true);
                try
                {
                    HostInformation info = FileTransfer.GetHostInformation(ip);
                    ServiceIxledorFileShare share = new ServiceIxledorFileShare(ip, info == null ? null : info.HostName);
                    item.Invoke(new MethodInvoker(delegate()
                    {
                        if (info != null)
                        {
                            item.AddService(share);
                        }
                        else
                        {
                            item.RemoveService(share);
                        }
                    }));
                }
                catch (Exception ex)
                {
                    log.Error("File share scan of " + ip + " failed", ex);
                }
                finally
                {
                    handler(false);
                }
            });
            t.Name = "FileShareScanner";
            t.IsBackground = true;
            t.Start();
        }
    }
}
