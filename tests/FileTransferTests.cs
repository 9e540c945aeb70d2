using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using Ixledor.ui;
using Ixledor.ui.FileTransfer;
using Xunit;

// File transfer between peers: the listener runs on 127.0.0.1 (the default setting) and is both
// sender and recipient; a scripted peer on 127.0.0.3 answers with a given text. Run under
// xvfb-run mono (AddOutgoingFile/AddIncomingFile post to the main window, which nothing pumps
// here, so no dialog opens).
public class FileTransferTests
{
    const string Me = "127.0.0.1";
    const string Peer = "127.0.0.3";
    static readonly object Setup = new object();
    static AppSession window;
    static string reply;
    static string asked;

    public FileTransferTests()
    {
        // The product calls the peers from worker threads; a test thread may carry the WinForms
        // context, on which WebRequest's Begin/EndGetResponse waits out its 2 s.
        SynchronizationContext.SetSynchronizationContext(null);
        lock (Setup)
        {
            if (window != null && AppSession.getInstance() == window) return;
            // The main window the transfers post to, built on a thread that never pumps it.
            Thread ui = new Thread(() => { window = new AppSession(); IntPtr handle = window.Handle; });
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            ui.Join();
            if (reply != null) return;
            reply = "";
            log4net.Config.BasicConfigurator.Configure(); if (Environment.GetEnvironmentVariable("CL") != null) ServicePointManager.DefaultConnectionLimit = 50;
            FileTransfer.StartListener();
            HttpListener peer = new HttpListener();
            peer.Prefixes.Add("http://" + Peer + ":" + NetworkConstants.RemotePluginListenerPort + "/");
            peer.Start();
            Thread t = new Thread(() =>
            {
                while (true)
                {
                    HttpListenerContext c = peer.GetContext();
                    asked = c.Request.Url.AbsolutePath;
                    byte[] data = Encoding.UTF8.GetBytes(reply);
                    c.Response.OutputStream.Write(data, 0, data.Length);
                    c.Response.Close();
                }
            });
            t.IsBackground = true;
            t.Start();
        }
    }

    static Dictionary<Guid, FT_TransferInformation> TransferList(string ip)
    {
        MethodInfo m = typeof(FileTransfer).GetMethod("getTransferInformation", BindingFlags.NonPublic | BindingFlags.Static,
                                                      null, new[] { typeof(string) }, null);
        return (Dictionary<Guid, FT_TransferInformation>)m.Invoke(null, new object[] { ip });
    }

    static FT_TransferInformation TransferById(string ip, Guid id)
    {
        MethodInfo m = typeof(FileTransfer).GetMethod("getTransferInformation", BindingFlags.NonPublic | BindingFlags.Static,
                                                      null, new[] { typeof(string), typeof(Guid) }, null);
        return (FT_TransferInformation)m.Invoke(null, new object[] { ip, id });
    }

    static FT_TransferInformation IncomingById(Guid id)
    {
        object store = typeof(FileTransfer).GetField("_incomingTransfers", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        return (FT_TransferInformation)store.GetType().GetMethod("getById").Invoke(store, new object[] { id });
    }

    static bool WaitFor(Func<bool> done)
    {
        for (int i = 0; i < 100 && !done(); i++) Thread.Sleep(50);
        return done();
    }

    static FT_TransferInformation Offer(string content, string shortName)
    {
        string file = Path.GetTempFileName();
        File.WriteAllText(file, content);
        FT_TransferInformation ft = new FT_TransferInformation
        {
            FileName = file,
            FileShortName = shortName,
            FileSize = (ulong)content.Length,
            RecipientIP = Me,
            SenderIP = Me
        };
        FileTransfer.AddOutgoingFile(ft);
        Assert.True(WaitFor(() => IncomingById(ft.TransferId) != null), "the offer did not arrive");
        return ft;
    }

    static string Transfer(Guid id, string name, string size, string recipient)
    {
        return "<Transfer>" + (id == Guid.Empty ? "" : "<TransferID>" + id + "</TransferID>") +
               "<FileName>" + name + "</FileName>" + (size == null ? "" : "<Size>" + size + "</Size>") +
               "<Recipient>" + recipient + "</Recipient></Transfer>";
    }

    [Fact]
    public void TransferListXmlKeepsGoodEntriesAndTheFirstOfARepeatedId()
    {
        Guid good = Guid.NewGuid(), twice = Guid.NewGuid(), noSize = Guid.NewGuid(), badSize = Guid.NewGuid();
        reply = "<Transfers>" + Transfer(good, "a.txt", "12", "10.0.0.2") +
                Transfer(Guid.Empty, "noid.txt", "3", "10.0.0.2") +
                Transfer(noSize, "nosize.txt", null, "10.0.0.2") +
                Transfer(badSize, "bad.txt", "-5", "10.0.0.2") +
                Transfer(twice, "first.txt", "1", "10.0.0.2") +
                Transfer(twice, "second.txt", "2", "10.0.0.2") + "</Transfers>";

        Dictionary<Guid, FT_TransferInformation> list = TransferList(Peer);

        Assert.Equal(new[] { good, twice }, list.Keys);
        Assert.Equal("a.txt", list[good].FileShortName);
        Assert.Equal(12UL, list[good].FileSize);
        Assert.Equal("10.0.0.2", list[good].RecipientIP);
        Assert.Equal(Peer, list[good].SenderIP);
        Assert.Equal(FT_Status.PENDING, list[good].Status);
        Assert.Equal("first.txt", list[twice].FileShortName);
        Assert.Equal("/", asked);

        Assert.Equal(good, TransferById(Peer, good).TransferId);
        Assert.Equal("/id=" + good, asked);
        Assert.Null(TransferById(Peer, noSize));
    }

    [Fact]
    public void TransferListThatIsNotXmlGivesNoTransfers()
    {
        reply = "RESPONSE=OK";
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
        Assert.Equal(NetworkConstants.RemotePluginListenerPort, info.Port);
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
        FT_TransferInformation sent = Offer(content, "my notes.txt");

        FT_TransferInformation offer = IncomingById(sent.TransferId);
        Assert.Equal("my notes.txt", offer.FileShortName);
        Assert.Equal(sent.FileSize, offer.FileSize);
        Assert.Equal(Me, offer.SenderIP);
        Assert.Equal(FT_Status.PENDING, offer.Status);
        Assert.Equal(Dns.GetHostName(), FileTransfer.LookupHostname(Me));
        Assert.Equal("my notes.txt", TransferList(Me)[sent.TransferId].FileShortName);

        string target = Path.GetTempFileName();
        TransferManagerDialog.Download(offer, target);
        Assert.True(WaitFor(() => offer.Status == FT_Status.COMPLETE), "status " + offer.Status);
        Assert.Equal(content, File.ReadAllText(target));
        Assert.Equal(FT_Status.COMPLETE, sent.Status);
        Assert.Equal(sent.FileSize, sent.BytesSent);
        Assert.Equal(offer.FileSize, offer.BytesSent);
    }

    [Fact]
    public void DownloadOfATransferTheSenderDoesNotHaveFails()
    {
        FT_TransferInformation ghost = new FT_TransferInformation { SenderIP = Me, FileShortName = "x", FileSize = 3 };
        TransferManagerDialog.Download(ghost, Path.GetTempFileName());
        Assert.True(WaitFor(() => ghost.Status == FT_Status.FAILURE), "status " + ghost.Status);
    }

    [Fact]
    public void DeclinedOfferIsDroppedAndRejectedAtTheSender()
    {
        FT_TransferInformation sent = Offer("decline me", "d.txt");

        FileTransfer.DeclineTransfer(IncomingById(sent.TransferId));

        Assert.Null(IncomingById(sent.TransferId));
        Assert.Equal(FT_Status.REJECTED, sent.Status);
        Assert.Contains(sent, FileTransfer.outgoingTransfers());
    }

    [Fact]
    public void CancelledOfferLeavesBothSides()
    {
        FT_TransferInformation sent = Offer("cancel me", "c.txt");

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
        done.Status = FT_Status.COMPLETE;

        FileTransfer.ClearFinishedTransfers();

        Assert.Contains(pending, FileTransfer.outgoingTransfers());
        Assert.DoesNotContain(done, FileTransfer.outgoingTransfers());
        Assert.NotNull(IncomingById(pending.TransferId));
        Assert.True(WaitFor(() => IncomingById(done.TransferId) == null));
        FileTransfer.CancelTransfer(pending);
    }
}
