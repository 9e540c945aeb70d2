using System;
using System.ServiceModel;
using System.Threading;
using Ixledor.Library;

namespace FenteLix
{
    /// <summary>
    /// The service program: loads the settings and the plugins, then answers IxledorWCF at the
    /// endpoint of App.config until Ctrl+C.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            log4net.Appender.FileAppender file = new log4net.Appender.FileAppender();
            file.File = Directories.Cache + "FenteLix.log";
            file.Layout = new log4net.Layout.PatternLayout("%date %-5level %logger - %message%newline");
            file.ActivateOptions();
            log4net.Config.BasicConfigurator.Configure(file);

            SaveFile.OpenSettings();
            Plugins.GetInstance();
            ServiceHost host = Host(null);
            ManualResetEvent stopped = new ManualResetEvent(false);
            Console.CancelKeyPress += delegate(object sender, ConsoleCancelEventArgs e) { e.Cancel = true; stopped.Set(); };
            Console.WriteLine("FenteLix listening at " + host.Description.Endpoints[0].Address);
            stopped.WaitOne();
            host.Close();
        }

        /// <summary>
        /// Opens the service at the address, or at the endpoints of App.config when it is null;
        /// it listens on the address's host only.
        /// </summary>
        public static ServiceHost Host(string address)
        {
            ServiceHost host = new ServiceHost(typeof(IxledorNOWService));
            if (address != null)
                host.AddServiceEndpoint(typeof(IxledorWCF), new BasicHttpBinding { HostNameComparisonMode = HostNameComparisonMode.Exact }, address);
            host.Open();
            return host;
        }
    }
}
