/*
 * Shows one pending incoming transfer with the sender's name, the file name and its formatted
 * size, and lets the user save it to the desktop, choose a location, or decline. Saving hands the
 * target path to TransferManagerDialog.Download, shows the transfer manager through
 * AppSession.Invoke, then closes the form. Declining, and the cleanup after closing, run on short
 * background threads that call FileTransfer.DeclineTransfer and FileTransfer.RemoveDialog, so the
 * form closes without waiting on the network or a lock. If the transfer is no longer pending when
 * the form loads, the form closes at once.
 */
using System;
using System.Windows.Forms;
using Ixledor.Library;
using Ixledor.ui.FileTransfer;
using log4net;

namespace Ixledor.ui
{
    public partial class FileTransferDialog : Form
    {
        /// <summary>
        /// The transfer this dialog stands for; GetHostname may fill in its HostName, which is then
        /// kept on this object.
        /// </summary>
        FT_TransferInformation _transferInformation;

        public FileTransferDialog(FT_TransferInformation transferInformation)
        {
           InitializeComponent();
           _transferInformation = transferInformation;
        }

        protected static readonly ILog log = LogManager.GetLogger(typeof(FileTransferDialog));

        /// <summary>
        /// Returns the transfer information associated with the FileTransferDialog
        /// </summary>
        public FT_TransferInformation getTI()
        {
            return _transferInformation;
        }

        private void FileTransferDialog_Load(object sender, EventArgs e)
        {
            UpdateDialog();
        }

        /// <summary>
        /// Prefers the name already on the transfer, then the IP-to-hostname registry, and caches a
        /// registry hit on the transfer. With neither, the sender IP is shown.
        /// </summary>
        private String GetHostname()
        {
            if (!String.IsNullOrEmpty(_transferInformation.HostName)) return _transferInformation.HostName;
            String hostname = FileTransfer.FileTransfer.LookupHostname(_transferInformation.SenderIP);
            if (String.IsNullOrEmpty(hostname))
            {
                return _transferInformation.SenderIP;
            }
            else
            {
                _transferInformation.HostName = hostname;
                return hostname;
            }
        }

        private String oldfilename = String.Empty;
        /// <summary>
        /// Only records the last path seen; a null path throws on Split and is logged.
        /// </summary>
        private void SetIcon(String FilePathname)
        {
            try
            {
                if (FilePathname != oldfilename)
                {
                    String[] filename = FilePathname.Split('.');
                    oldfilename = FilePathname;
                }
            }
            catch (Exception e)
            {
                log.Error("Exception getting thumbnail for file: " + FilePathname, e);
            }
        }

        /// <summary>
        /// Fills the caption and label for a PENDING transfer and closes the form for any other
        /// status. For example, sender pc1 and file a.txt give "pc1 sent you the following file:"
        /// with "a.txt (size)" on the next line.
        /// </summary>
        private void UpdateDialog()
        {
            try 
            {
                if (_transferInformation.Status == FT_Status.PENDING)
                {
                    log.Debug("Status of transfer is pending");
                    String hostname = GetHostname();

                    this.Text = ThemeProvider.GetTheme().NameShort + " File Transfer from " + hostname;
                    this.filename.Text = hostname + " sent you the following file: \n" +
                                         _transferInformation.FileShortName + 
                                         " (" + FileFunctions.getFormattedFileSize(_transferInformation.FileSize) + ")";
                    SetIcon(_transferInformation.FileName);
                }
                else
                    this.Close();
            }
            catch (Exception e)
            {
                log.Error("Exception in Update Dialog",e);
            }
        }

        private void decline_Click(object sender, EventArgs e)
        {
            log.Debug("Decline button clicked");
            // The decline makes a network request with a 500 ms timeout, so it runs off the UI
            // thread and the form closes at once.
            System.Threading.Thread t = new System.Threading.Thread(DeclineTransfer);
            t.Name = "FT-Decline";
            t.IsBackground = true;
            t.Start();
            Close();
        }

        private void SaveAs(object sender, EventArgs e)
        {
            try
            {
                log.Debug("Downloading with Dialog");
                // GetFileName drops any folder part of the name the sender sent, so docs/a.txt is
                // suggested as a.txt.
                String PathnameToSaveFile = System.IO.Path.GetFileName(_transferInformation.FileShortName);
                log.Debug("File Pathname: " + PathnameToSaveFile);

                var sfd = new SaveFileDialog {FileName = PathnameToSaveFile};

                // Cancel, or any other result, leaves this dialog open and downloads nothing.
                switch (sfd.ShowDialog())
                {
                    case System.Windows.Forms.DialogResult.OK:
                    case System.Windows.Forms.DialogResult.Yes:
                        TransferManagerDialog.Download(_transferInformation, sfd.FileName);
                        AppSession si = AppSession.getInstance();
                        // Invoke waits until the transfer manager has been shown before this form
                        // closes.
                        si.Invoke(new DialogCallback(onFileTransferLinkChanged));
                        Close();
                        break;
                }
            }
            catch (Exception ex)
            {
                log.Error("Error saving file", ex);
            }

        }

        private void save_Click(object sender, EventArgs e)
        {
           
            try
            {
                log.Debug("Button save pressed");
                
                String shortName = System.IO.Path.GetFileName(_transferInformation.FileShortName);
                // A name that is empty or ends in a separator yields no file name, so the user
                // picks one in Save As.
                if (String.IsNullOrEmpty(shortName))
                {
                    SaveAs(sender, e);
                    return;
                }

                String PathnameToSaveFile = Environment.GetFolderPath(Environment.SpecialFolder.Desktop) +
                                            System.IO.Path.DirectorySeparatorChar +
                                            shortName;

                // Yes overwrites the existing file; No falls back to Save As with the same
                // suggested name.
                if (System.IO.File.Exists(PathnameToSaveFile))
                {
                    if (MessageBox.Show("File " + PathnameToSaveFile + " already exists. Overwrite it?", "Do you want to save as",
                                    MessageBoxButtons.YesNo) == DialogResult.No)
                    {
                        SaveAs(sender, e);
                        return;
                    }
                    
                }

                TransferManagerDialog.Download(_transferInformation, PathnameToSaveFile);
                AppSession si = AppSession.getInstance();
                si.Invoke(new DialogCallback(onFileTransferLinkChanged));
                Close();

            }

            catch (Exception ex)
            {
                log.Error("Error saving file", ex);
            }

        }

        private void FileTransferDialog_FormClosed(object sender, FormClosedEventArgs e)
        {
            // RemoveDialog takes the lock on FileTransfer's dialog map; running it on a worker
            // thread keeps the UI thread from waiting for that lock.
            System.Threading.Thread t = new System.Threading.Thread(RemoveDialog);
            t.Name = "FT-RemoveDialog";
            t.IsBackground = true;
            t.Start();
        }

        private void DeclineTransfer()
        {
            try
            {
                FileTransfer.FileTransfer.DeclineTransfer(_transferInformation);
            }
            catch (Exception e)
            {
                log.Error("Error declining transfer", e);
            }
        }

        private delegate void DialogCallback();

        private static void onFileTransferLinkChanged()
        {
            TransferManagerDialog.ShowTransferManagerDialog();
        }

        private void RemoveDialog()
        {
           
            try
            {
                FileTransfer.FileTransfer.RemoveDialog(_transferInformation); 
            }
            catch (Exception ex)
            {
                log.Error("Error declining transfer", ex);
            }
        }
    }
}
