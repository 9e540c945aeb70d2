/*
 * Drives the peer file-transfer code end to end through the product's HTTP listener and a scripted
 * HTTP peer. The constructor does the shared setup once, under a lock. It builds the main window
 * on a thread that ends without pumping, starts the product listener, and starts a background loop
 * that answers every request to Peer with the static reply and records the requested path in
 * asked. Tests set reply before calling the code under test and reach private members by
 * reflection. They wait with WaitFor (polling) or, when workers Invoke onto controls made on the
 * test thread, with Pump. reply, asked and work are static, so the tests in this class must not
 * overlap.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Ixledor.ServiceComms.IxledorNOWServiceClient;
using Ixledor.ui;
using Ixledor.ui.FileTransfer;
using Scannify;
using Xunit;

// File transfer between peers: the listener runs on 127.0.0.1 (the default setting) and is both
// sender and recipient; a scripted peer on 127.0.0.3 answers with a given text. Run under
// xvfb-run mono (AddOutgoingFile/AddIncomingFile post to the main window, which nothing pumps
// here, so no offer dialog opens). HOME points at a temporary folder.
public class FileTransferTests : IDisposable
{
    /// <summary>
    /// The product listener's address. Offer and Device use it as both sender and recipient.
    /// </summary>
    const string Me = "127.0.0.1";
    /// <summary>
    /// The scripted peer's address. Every request sent to it is answered with reply.
    /// </summary>
    const string Peer = "127.0.0.3";
    /// <summary>
    /// Guards the one-time setup, because xUnit builds a new instance of the class for every test.
    /// </summary>
    static readonly object Setup = new object();
    /// <summary>
    /// Reused by later constructors while AppSession.getInstance() still returns it, and rebuilt
    /// otherwise.
    /// </summary>
    static AppSession window;
    /// <summary>
    /// Null until the first setup sets it to empty. That also marks the listener and peer as
    /// started, so rebuilding the window alone never starts them twice.
    /// </summary>
    static string reply;
    /// <summary>
    /// The path of the last request the peer saw, such as "/", "/GET_HOST_INFO" or "/id=" plus a
    /// transfer id. It is written on the peer thread and read after the call returns.
    /// </summary>
    static string asked;
    // This test's files, removed after it.
    static string work;

    /// <summary>
    /// Static, so HOME is the same folder for every test in the run.
    /// </summary>
    static readonly string home = Path.Combine(Path.GetTempPath(), "ixledor-ft-" + Guid.NewGuid().ToString("N"));

    public FileTransferTests()
    {
        // As Program.Main: no WinForms context, on which a service call made on this thread waits out its timeout.
        WindowsFormsSynchronizationContext.AutoInstall = false;
        Environment.SetEnvironmentVariable("HOME", home);
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(home, ".config"));
        // A fresh folder per test, static so the static helpers can reach it. Dispose deletes it
        // with everything in it.
        work = Path.Combine(Path.GetTempPath(), "ixledor-ft-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(work);
        // The product calls the peers from worker threads; a test thread may carry the WinForms
        // context, on which WebRequest's Begin/EndGetResponse waits out its 2 s.
        SynchronizationContext.SetSynchronizationContext(null);
        lock (Setup)
        {
            // The window is still current, so the listener and peer from the first setup are
            // already running.
            if (window != null && AppSession.getInstance() == window) return;
            // The main window the transfers post to, built on a thread that never pumps it.
            Thread ui = new Thread(() => { window = new AppSession(); IntPtr handle = window.Handle; });
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            ui.Join();
            // On a rebuild only the window is replaced; the listener and peer keep running.
            if (reply != null) return;
            reply = "";
            FileTransfer.StartListener();
            HttpListener peer = new HttpListener();
            // Binds the plugin listener port on the Peer address, so the product's calls to a peer
            // there land in the loop below.
            peer.Prefixes.Add("http://" + Peer + ":" + NetworkConstants.RemotePluginListenerPort + "/");
            peer.Start();
            Thread t = new Thread(() =>
            {
                while (true)
                {
                    // Requests are served one at a time, and reply is read per request, so a
                    // test's new reply takes effect on its next call.
                    HttpListenerContext c = peer.GetContext();
                    asked = c.Request.Url.AbsolutePath;
                    byte[] data = Encoding.UTF8.GetBytes(reply);
                    c.Response.OutputStream.Write(data, 0, data.Length);
                    c.Response.Close();
                }
            });
            // A background thread, so this endless loop does not keep the process alive after the
            // tests.
            t.IsBackground = true;
            t.Start();
        }
    }

    public void Dispose()
    {
        // No offer outlives its test: the checker would post its removal to a later test's window.
        FileTransfer.ClearAllTransfers();
        Directory.Delete(work, true);
    }

    static string Temp()
    {
        // Only a unique path under work; nothing is created, and the caller makes it a file or a
        // folder.
        return Path.Combine(work, Guid.NewGuid().ToString("N"));
    }

    static Dictionary<Guid, FT_TransferInformation> TransferList(string ip)
    {
        // The private single-argument overload asks the peer at ip for its whole list. Against
        // Peer, asked becomes "/".
        MethodInfo m = typeof(FileTransfer).GetMethod("getTransferInformation", BindingFlags.NonPublic | BindingFlags.Static,
                                                      null, new[] { typeof(string) }, null);
        return (Dictionary<Guid, FT_TransferInformation>)m.Invoke(null, new object[] { ip });
    }

    static FT_TransferInformation TransferById(string ip, Guid id)
    {
        // The private overload that also takes an id asks for one transfer. asked becomes "/id="
        // plus the id.
        MethodInfo m = typeof(FileTransfer).GetMethod("getTransferInformation", BindingFlags.NonPublic | BindingFlags.Static,
                                                      null, new[] { typeof(string), typeof(Guid) }, null);
        return (FT_TransferInformation)m.Invoke(null, new object[] { ip, id });
    }

    static FT_TransferInformation IncomingById(Guid id)
    {
        // Reads the private static incoming store and calls its getById. The tests rely on it
        // returning null for an unknown id.
        object store = typeof(FileTransfer).GetField("_incomingTransfers", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        return (FT_TransferInformation)store.GetType().GetMethod("getById").Invoke(store, new object[] { id });
    }

    static bool WaitFor(Func<bool> done)
    {
        // Polls up to 100 times at 50 ms, about 5 s, without pumping messages. The final call to
        // done decides the result, so a success on the last wait still counts.
        for (int i = 0; i < 100 && !done(); i++) Thread.Sleep(50);
        return done();
    }

    // Waits on the test thread, running what workers Invoke on the items made here.
    static bool Pump(Func<bool> done, int ms = 10000)
    {
        // The default is 10 s. DoEvents runs the calls that workers posted or Invoked onto
        // controls created on this thread; WaitFor would leave them queued.
        DateTime end = DateTime.Now.AddMilliseconds(ms);
        while (!done() && DateTime.Now < end)
        {
            Application.DoEvents();
            Thread.Sleep(20);
        }
        return done();
    }

    // The device on this machine's listener, with its file share found.
    static DeviceListItem Device()
    {
        // A device for the Me address, so sends from it reach the product listener.
        DeviceListItem item = new DeviceListItem(new IxledorNOWClientData
        {
            hostname = "peer", IP = Me, MacString = "02-00-00-00-00-31", state = ClientState.Connected,
            accessRights = new ClientAccessRights { Internet = true, Local = true }
        });
        // Creates the handle on the test thread, so the Invoke calls of SendFilesAsync must be
        // pumped here with Pump.
        IntPtr handle = item.Handle;
        item.AddService(new ServiceIxledorFileShare(Me, "peer"));
        // Creating controls can leave a WinForms context on this thread. It is cleared again, as
        // in the constructor, so later peer calls here do not wait out their timeout.
        SynchronizationContext.SetSynchronizationContext(null);
        return item;
    }

    static string[] Files(int count)
    {
        string dir = Temp();
        Directory.CreateDirectory(dir);
        string[] files = new string[count];
        for (int i = 0; i < count; i++)
        {
            // The files are named item0.txt, item1.txt and so on, and hold "content " plus the
            // index. For example, "content 0" is 9 bytes, the size the zip test expects.
            files[i] = Path.Combine(dir, "item" + i + ".txt");
            File.WriteAllText(files[i], "content " + i);
        }
        return files;
    }

    static FT_TransferInformation Outgoing(Predicate<FT_TransferInformation> match)
    {
        // Returns the first outgoing transfer that matches, or null.
        return FileTransfer.outgoingTransfers().Find(match);
    }

    static FileTransferDialog OfferDialog(FT_TransferInformation ft)
    {
        foreach (Form f in Application.OpenForms)
        {
            FileTransferDialog d = f as FileTransferDialog;
            // Only a visible dialog showing this transfer's TransferId counts. Null means it has
            // not opened yet.
            if (d != null && d.Visible && d.getTI().TransferId == ft.TransferId) return d;
        }
        return null;
    }

    static object Field(object o, string name)
    {
        // Finds only a private field declared on the object's own runtime type, not on its base
        // classes.
        return o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
    }

    static FT_TransferInformation Offer(string content, string shortName)
    {
        string file = Temp();
        File.WriteAllText(file, content);
        // FileSize is the character count. The test contents are ASCII, so this equals the bytes
        // that WriteAllText writes.
        FT_TransferInformation ft = new FT_TransferInformation
        {
            FileName = file,
            FileShortName = shortName,
            FileSize = (ulong)content.Length,
            RecipientIP = Me,
            SenderIP = Me
        };
        FileTransfer.AddOutgoingFile(ft);
        // The offer goes from Me to Me, so it counts as arrived once the listener's own incoming
        // store holds the same TransferId.
        Assert.True(WaitFor(() => IncomingById(ft.TransferId) != null), "the offer did not arrive");
        return ft;
    }

    static string Transfer(Guid id, string name, string size, string recipient)
    {
        // Guid.Empty leaves out TransferID, and a null size leaves out Size, so tests can build
        // entries that are missing a field. For example, Transfer(Guid.Empty, "noid.txt", "3", r)
        // has no id element.
        return "<Transfer>" + (id == Guid.Empty ? "" : "<TransferID>" + id + "</TransferID>") +
               "<FileName>" + name + "</FileName>" + (size == null ? "" : "<Size>" + size + "</Size>") +
               "<Recipient>" + recipient + "</Recipient></Transfer>";
    }

    [Fact]
    public void TransferListXmlKeepsGoodEntriesAndTheFirstOfARepeatedId()
    {
        Guid good = Guid.NewGuid(), twice = Guid.NewGuid(), noSize = Guid.NewGuid(), badSize = Guid.NewGuid();
        // Six entries: one good, one without an id, one without a size, one with size "-5", and
        // two sharing the id twice.
        reply = "<Transfers>" + Transfer(good, "a.txt", "12", "10.0.0.2") +
                Transfer(Guid.Empty, "noid.txt", "3", "10.0.0.2") +
                Transfer(noSize, "nosize.txt", null, "10.0.0.2") +
                Transfer(badSize, "bad.txt", "-5", "10.0.0.2") +
                Transfer(twice, "first.txt", "1", "10.0.0.2") +
                Transfer(twice, "second.txt", "2", "10.0.0.2") + "</Transfers>";

        Dictionary<Guid, FT_TransferInformation> list = TransferList(Peer);

        // Only the good entry and the first of the repeated id survive, in document order. The
        // entries without an id, without a size, or with a negative size are dropped.
        Assert.Equal(new[] { good, twice }, list.Keys);
        Assert.Equal("a.txt", list[good].FileShortName);
        Assert.Equal(12UL, list[good].FileSize);
        Assert.Equal("10.0.0.2", list[good].RecipientIP);
        // SenderIP comes from the address that was queried, not from the XML.
        Assert.Equal(Peer, list[good].SenderIP);
        Assert.Equal(FT_Status.PENDING, list[good].Status);
        Assert.Equal("first.txt", list[twice].FileShortName);
        Assert.Equal("/", asked);

        Assert.Equal(good, TransferById(Peer, good).TransferId);
        Assert.Equal("/id=" + good, asked);
        // noSize was dropped from the list, so it cannot be found by id either.
        Assert.Null(TransferById(Peer, noSize));
    }

    [Fact]
    public void TransferListThatIsNotXmlGivesNoTransfers()
    {
        reply = "RESPONSE=OK";
        // A reply that is not XML gives an empty dictionary rather than an exception.
        Assert.Empty(TransferList(Peer));
    }

    [Theory]
    [InlineData("RESPONSE=OK\nNAME=phone\nFT_VERSION=2\nOS_TYPE=Android\n", "phone", "2", "Android")]
    [InlineData("RESPONSE=OK\r\nNAME=tab\r\nNOTE=a=b\r\n", "tab", null, null)]
    public void HostInformationIsReadFromKeyValueLines(string text, string name, string version, string os)
    {
        reply = text;
        HostInformation info = FileTransfer.GetHostInformation(Peer);
        Assert.Equal("/GET_HOST_INFO", asked);
        Assert.Equal(name, info.HostName);
        Assert.Equal(version, info.Version);
        Assert.Equal(os, info.OSType);
        // Port is the plugin listener constant whatever the reply says.
        Assert.Equal(NetworkConstants.RemotePluginListenerPort, info.Port);
        // LookupHostname makes its own request and returns the NAME value.
        Assert.Equal(name, FileTransfer.LookupHostname(Peer));
    }

    [Theory]
    [InlineData("NAME=phone\n")]
    [InlineData("RESPONSE=BUSY\nNAME=phone\n")]
    [InlineData("RESPONSE=OK\nNAME=phone\nNAME=tab\n")]
    [InlineData("")]
    public void HostInformationWithoutAnOkAnswerIsNull(string text)
    {
        reply = text;
        Assert.Null(FileTransfer.GetHostInformation(Peer));
    }

    [Fact]
    public void OwnListenerAnswersHostInformation()
    {
        // The product listener on Me answers with this machine's host name and a non-empty
        // version.
        HostInformation info = FileTransfer.GetHostInformation(Me);
        Assert.Equal(Dns.GetHostName(), info.HostName);
        Assert.False(string.IsNullOrEmpty(info.Version));
    }

    [Fact]
    public void StoreKeepsTransfersByPeerAndId()
    {
        // Finished transfers, so the Checker leaves them alone.
        FT_TransferInformation a = new FT_TransferInformation { SenderIP = "127.0.0.21", Status = FT_Status.COMPLETE };
        FT_TransferInformation b = new FT_TransferInformation { SenderIP = "127.0.0.21", Status = FT_Status.COMPLETE };
        FT_TransferInformation c = new FT_TransferInformation { SenderIP = "127.0.0.22", Status = FT_Status.COMPLETE };
        FileTransfer.AddIncomingFile(a);
        FileTransfer.AddIncomingFile(b);
        FileTransfer.AddIncomingFile(c);
        // A second entry with a's TransferId is ignored. The count stays 2, and the stored object
        // is still a itself.
        FileTransfer.AddIncomingFile(new FT_TransferInformation { TransferId = a.TransferId, SenderIP = "127.0.0.21" });

        List<FT_TransferInformation> fromFirst = FileTransfer.incomingTransfersFromIP("127.0.0.21");
        Assert.Equal(2, fromFirst.Count);
        Assert.Contains(a, fromFirst);
        Assert.Contains(b, fromFirst);
        Assert.Same(a, fromFirst.Find(ft => ft.Equals(a)));
        Assert.Equal(new[] { c }, FileTransfer.incomingTransfersFromIP("127.0.0.22"));
        Assert.Same(c, IncomingById(c.TransferId));
        Assert.Contains(c, FileTransfer.incomingTransfers());
        Assert.DoesNotContain(c, FileTransfer.outgoingTransfers());

        // Removal takes the entry out of both the per-peer view and the by-id lookup.
        FileTransfer.RemoveIncomingFile(a);
        Assert.Equal(new[] { b }, FileTransfer.incomingTransfersFromIP("127.0.0.21"));
        Assert.Null(IncomingById(a.TransferId));
        FileTransfer.RemoveIncomingFile(b);
        FileTransfer.RemoveIncomingFile(c);
        Assert.Empty(FileTransfer.incomingTransfersFromIP("127.0.0.21"));
        Assert.Null(IncomingById(c.TransferId));
    }

    [Fact]
    public void FileIsOfferedAndDownloadedAcrossTheListener()
    {
        string content = "hello from the sender " + Guid.NewGuid();
        // Offer returns once the listener has registered the incoming side.
        FT_TransferInformation sent = Offer(content, "my notes.txt");

        FT_TransferInformation offer = IncomingById(sent.TransferId);
        Assert.Equal("my notes.txt", offer.FileShortName);
        Assert.Equal(sent.FileSize, offer.FileSize);
        Assert.Equal(Me, offer.SenderIP);
        Assert.Equal(FT_Status.PENDING, offer.Status);
        Assert.Equal(Dns.GetHostName(), FileTransfer.LookupHostname(Me));
        // The listener's own transfer list also serves the offer, under the short name.
        Assert.Equal("my notes.txt", TransferList(Me)[sent.TransferId].FileShortName);

        string target = Temp();
        // The download runs on worker threads, so its end is polled.
        TransferManagerDialog.Download(offer, target);
        Assert.True(WaitFor(() => offer.Status == FT_Status.COMPLETE), "status " + offer.Status);
        Assert.Equal(content, File.ReadAllText(target));
        Assert.Equal(FT_Status.COMPLETE, sent.Status);
        // The sender and receiver each end COMPLETE, with BytesSent equal to FileSize.
        Assert.Equal(sent.FileSize, sent.BytesSent);
        Assert.Equal(offer.FileSize, offer.BytesSent);
    }

    [Fact]
    public void DownloadOfATransferTheSenderDoesNotHaveFails()
    {
        // The listener never offered this transfer, so the download has to end in FAILURE.
        FT_TransferInformation ghost = new FT_TransferInformation { SenderIP = Me, FileShortName = "x", FileSize = 3 };
        TransferManagerDialog.Download(ghost, Temp());
        Assert.True(WaitFor(() => ghost.Status == FT_Status.FAILURE), "status " + ghost.Status);
    }

    [Fact]
    public void DeclinedOfferIsDroppedAndRejectedAtTheSender()
    {
        FT_TransferInformation sent = Offer("decline me", "d.txt");

        // Declining removes the incoming entry at once. The sender learns of it asynchronously and
        // keeps the offer in its list, marked REJECTED.
        FileTransfer.DeclineTransfer(IncomingById(sent.TransferId));

        Assert.Null(IncomingById(sent.TransferId));
        Assert.True(WaitFor(() => sent.Status == FT_Status.REJECTED), "status " + sent.Status);
        Assert.Contains(sent, FileTransfer.outgoingTransfers());
    }

    [Fact]
    public void CancelledOfferLeavesBothSides()
    {
        FT_TransferInformation sent = Offer("cancel me", "c.txt");

        // Cancelling removes the outgoing entry. The incoming side goes asynchronously, and the
        // listener stops listing the id.
        FileTransfer.CancelTransfer(sent);

        Assert.True(WaitFor(() => IncomingById(sent.TransferId) == null));
        Assert.DoesNotContain(sent, FileTransfer.outgoingTransfers());
        Assert.Null(TransferById(Me, sent.TransferId));
    }

    [Fact]
    public void ClearFinishedKeepsPendingOffers()
    {
        FT_TransferInformation pending = Offer("still offered", "p.txt");
        FT_TransferInformation done = Offer("finished", "f.txt");
        // Setting the status directly marks the transfer finished without a download.
        done.Status = FT_Status.COMPLETE;

        FileTransfer.ClearFinishedTransfers();

        Assert.Contains(pending, FileTransfer.outgoingTransfers());
        Assert.DoesNotContain(done, FileTransfer.outgoingTransfers());
        Assert.NotNull(IncomingById(pending.TransferId));
        Assert.True(WaitFor(() => IncomingById(done.TransferId) == null));
        // Cancels the pending offer so that no offer is left when the test ends.
        FileTransfer.CancelTransfer(pending);
    }

    [Fact]
    public void UpToFiveItemsAreOfferedEachAndMoreAsOneZip()
    {
        DeviceListItem item = Device();
        string[] files = Files(6);

        // Five items are offered one by one. Pump runs the Invokes from SendFilesAsync on this
        // thread.
        item.SendFilesAsync(new[] { files[0], files[1], files[2], files[3], files[4] });
        Assert.True(Pump(() => Array.TrueForAll(files, f => f == files[5] || Outgoing(o => o.FileName == f) != null)));
        FT_TransferInformation first = Outgoing(o => o.FileName == files[0]);
        Assert.Equal(9UL, first.FileSize);
        Assert.Equal(Me, first.RecipientIP);
        Assert.True(WaitFor(() => IncomingById(first.TransferId) != null));

        // Six items are sent as one zip, and none of them is offered on its own, which the check
        // on files[5] confirms.
        item.SendFilesAsync(files);
        Assert.True(Pump(() => Outgoing(o => o.FileShortName.EndsWith(".zip")) != null));
        FT_TransferInformation zip = Outgoing(o => o.FileShortName.EndsWith(".zip"));
        Assert.Null(Outgoing(o => o.FileName == files[5]));
        Assert.True(WaitFor(() => IncomingById(zip.TransferId) != null));
        string target = Temp();
        TransferManagerDialog.Download(IncomingById(zip.TransferId), target);
        Assert.True(WaitFor(() => IncomingById(zip.TransferId).Status == FT_Status.COMPLETE));
        // Decoding as ASCII lets the entry names be searched as text. The archive starts with "PK"
        // and stores each entry name in readable form.
        string archive = Encoding.ASCII.GetString(File.ReadAllBytes(target));
        Assert.StartsWith("PK", archive);
        foreach (string f in files) Assert.Contains(Path.GetFileName(f), archive);
        // The sender keeps its archive in a folder of its own under the temp folder.
        File.Delete(zip.FileName);
        Directory.Delete(zip.FileName.Substring(0, zip.FileName.LastIndexOf('\\')));
    }

    [Fact]
    public void DropWithoutTheEditionShowsTheNoticeAndSendsNothing()
    {
        // A precondition: the current licence does not allow edition 10, so dropping files must
        // show the notice.
        Assert.False(LicenseManager.GetInstance().IsEditionAllowed(10));
        DeviceListItem item = Device();
        string[] files = Files(1);
        string noticed = null;
        // The WinForms timer also ticks inside the notice's modal loop on this thread. It records
        // the notice's title and closes it, so the Invoke below returns.
        System.Windows.Forms.Timer closer = new System.Windows.Forms.Timer { Interval = 50 };
        closer.Tick += delegate
        {
            foreach (Form f in Application.OpenForms)
            {
                if (f is NoticeDialog && f.Visible) { noticed = f.Text; closer.Stop(); f.Close(); return; }
            }
        };
        closer.Start();

        // Calls the private drop handler directly, with a FileDrop data object holding the file.
        typeof(DeviceListItem).GetMethod("sendCOMDropFile", BindingFlags.NonPublic | BindingFlags.Instance)
            .Invoke(item, new object[] { item, new DragEventArgs(new DataObject(DataFormats.FileDrop, files), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy) });

        Assert.Equal("Compatibility Mode is not Enabled.", noticed);
        // Pumps for a second so that any queued send would have run before the check that nothing
        // was offered.
        Pump(() => false, 1000);
        Assert.Null(Outgoing(o => o.FileName == files[0]));
    }

    [Fact]
    public void OfferOpensItsDialogWhereSaveDownloadsToTheDesktopAndDeclineRefuses()
    {
        // The main window on this thread, so the offers' callbacks run while it pumps.
        IntPtr handle = new AppSession().Handle;
        SynchronizationContext.SetSynchronizationContext(null);
        // Save writes to the Desktop of the HOME the process started with: a unique file, removed after.
        string desktop = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
        // Records whether the Desktop folder is created here, so the finally block removes it only
        // in that case.
        bool made = !Directory.Exists(desktop);
        string name = "ixledor-" + Guid.NewGuid().ToString("N") + ".txt";
        Directory.CreateDirectory(desktop);
        try
        {
            FT_TransferInformation kept = Offer("saved on the desktop", name);
            FT_TransferInformation refused = Offer("not wanted", "no.txt");

            FileTransferDialog keptDialog = null, refusedDialog = null;
            // The lambda assigns both dialogs as they are found; Pump stops once both are visible.
            Assert.True(Pump(() => (keptDialog = OfferDialog(kept)) != null && (refusedDialog = OfferDialog(refused)) != null));
            Assert.Contains("no.txt", ((Label)Field(refusedDialog, "filename")).Text);
            ((Button)Field(keptDialog, "save")).PerformClick();
            ((Button)Field(refusedDialog, "decline")).PerformClick();

            // The kept offer completes at the receiver, and the refused one is marked REJECTED at
            // the sender.
            Assert.True(Pump(() => IncomingById(kept.TransferId).Status == FT_Status.COMPLETE && refused.Status == FT_Status.REJECTED));
            Assert.Equal("saved on the desktop", File.ReadAllText(Path.Combine(desktop, name)));
            Assert.True(Pump(() => IncomingById(refused.TransferId) == null));
            Assert.False(keptDialog.Visible || refusedDialog.Visible);
            Form manager = null;
            // The manager window is found by its title suffix; if several match, the last one
            // wins.
            foreach (Form f in Application.OpenForms) if (f.Text.EndsWith(" File Transfers")) manager = f;
            ListView rows = (ListView)manager.Controls[0];
            // The list refreshes once a second.
            Assert.True(Pump(() => rows.Items.Cast<ListViewItem>().Any(r => r.Text == name && r.SubItems[3].Text == "Receiving" && r.SubItems[4].Text == "COMPLETE")));
        }
        finally
        {
            File.Delete(Path.Combine(desktop, name));
            // Deletes the Desktop folder only if this test created it.
            if (made) Directory.Delete(desktop);
        }
    }
}
