/// <summary>
/// The progress steps of dropFile, each run on the UI thread through Invoke.
/// </summary>
internal sealed partial class DeviceListItem
{
    private sealed partial class TransferContext
    {
        public void FinishCompressing()
        {
            progress.Finish("Compressed, offering the archive");
        }

        public void FinishZip()
        {
            progress.Finish("Compressed, offering the archive");
        }

        public void CloseProgress()
        {
            progress.Close();
            progress = null;
        }
    }

    private sealed partial class ZipContext
    {
        public void ShowZipProgress()
        {
            context.progress = new TransferProgress("Compressing " + paths.Length + " items", paths.Length);
            context.progress.Show();
        }

        public void UpdateZipProgress()
        {
            context.progress.SetValue(processedCount);
        }
    }

    private sealed partial class DirectoryContext
    {
        public void ShowCompressing()
        {
            context.progress = new TransferProgress("Compressing " + name, 0);
            context.progress.Show();
        }
    }
}
