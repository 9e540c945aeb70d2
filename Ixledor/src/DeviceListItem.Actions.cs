using System;
using System.Windows.Forms;
using Scannify;

partial class DeviceListItem
{
    private sealed partial class ServiceActionContext
    {
        /// <summary>
        /// Runs on the thread expandPanel starts, with the tile's flag set until it ends. The
        /// file-share action sends the files dropped on the tile, or else the files picked in a
        /// dialog shown on the window's thread.
        /// </summary>
        public void Run()
        {
            item.SetFlag(true);
            try
            {
                if (service is ServiceIxledorFileShare)
                {
                    BrowseDialogContext browse = new BrowseDialogContext();
                    browse.context = this;
                    owner.Invoke(new MethodInvoker(delegate()
                    {
                        string[] files = browse.context.args;
                        if (files == null)
                        {
                            browse.openDialog = new OpenFileDialog();
                            browse.openDialog.Multiselect = true;
                            browse.openDialog.Title = browse.context.service.Action;
                            if (browse.openDialog.ShowDialog(browse.context.owner) == DialogResult.OK)
                            {
                                files = browse.openDialog.FileNames;
                            }
                            browse.openDialog.Dispose();
                        }
                        if (files != null && files.Length > 0)
                        {
                            browse.context.owner.SendFilesAsync(files);
                        }
                    }));
                }
                else
                {
                    log.Warn("No action for service " + service.getName());
                }
            }
            catch (Exception ex)
            {
                log.Error("Service action failed: " + service.getName(), ex);
            }
            finally
            {
                item.SetFlag(false);
            }
        }
    }
}
