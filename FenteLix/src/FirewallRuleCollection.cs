/*
 * Builds a fixed set of Windows Firewall allow rules and exposes them as a read-only collection.
 * The rules cover the Dual Server executable in the working directory, Services.exe under the
 * local application data folder, and the "System" application. Each rule is built in its own try
 * block. On Vista or later a failure logs the error and abandons the whole list; on earlier
 * systems the failing rule is simply left out. The inbound GRE rule, the outbound GRE rule and the
 * unrestricted outbound Services rule are only added on Vista or later.
 */
using gma.Windows.Firewall;

/// <summary>
/// Read-only set of allow rules, built once per construction. Every rule shares the "Ixledor
/// Firewall" grouping, so callers can find the whole set by group.
/// </summary>
internal sealed class FirewallRuleCollection : System.Collections.ObjectModel.ReadOnlyCollection<gma.Windows.Firewall.Rule> {
    /// <summary>
    /// Used only in the catch blocks, and only on Vista or later, to record the exception that made
    /// CreateRules give up.
    /// </summary>
    protected static readonly log4net.ILog Log = log4net.LogManager.GetLogger(typeof(FirewallRuleCollection));
    /// <summary>
    /// IANA protocol numbers: 6 is TCP, 17 is UDP and 47 is GRE.
    /// </summary>
    private static int TcpProtocol = 6;
    private static int UdpProtocol = 17;
    private static int GreProtocol = 47;

    /// <summary>
    /// ReadOnlyCollection wraps the returned list rather than copying it. Since the list is local
    /// to CreateRules, nothing else can change it. If CreateRules returns null, the base
    /// constructor throws ArgumentNullException, so construction fails instead of producing an
    /// empty set.
    /// </summary>
    public FirewallRuleCollection() : base(CreateRules()) {

    }

    /// <summary>
    /// Builds each rule by setting the Rule object's properties, then appends it. A rule created
    /// later in the method cannot undo an earlier one, and the list order follows the order of the
    /// blocks below.
    /// </summary>
    private static System.Collections.Generic.IList<gma.Windows.Firewall.Rule> CreateRules()
    {
        // The capacity is only a starting size. Thirteen rules are added on Vista or later and ten
        // on earlier systems, and the List grows as needed.
        System.Collections.Generic.List<gma.Windows.Firewall.Rule> list = new System.Collections.Generic.List<gma.Windows.Firewall.Rule>(11);

        // One variable is reused, but every block assigns a fresh Rule before setting anything, so
        // no settings carry over between rules.
        Rule item;
        // Used both as the prefix of every Name, as in "Ixledor Firewall - WCF", and as the
        // Grouping value.
        string groupName = "Ixledor Firewall";
        try
        {
            item = new Rule();
            item.Name = groupName + " - Dual Server";
            item.Action = Action.Allow;
            // The path comes from the process's current directory at construction, not from where
            // the executable lives. Constructing after the working directory changes yields
            // different paths.
            item.ApplicationName = System.IO.Directory.GetCurrentDirectory() + @"\" + FenteLix.DualServer.DUALSERVER_EXE;
            item.Direction = RuleDirection.In;
            item.EdgeTraversal = false;
            item.Enabled = true;
            item.Grouping = groupName;
            // int.MaxValue is 0x7FFFFFFF, every bit but the sign bit, so any profile flag below
            // that bit is included.
            item.Profiles = int.MaxValue;
            item.Protocol = UdpProtocol;
            item.LocalPorts = "41234";
            list.Add(item);
        } catch (System.Exception rulesException)
        {
            // Vista or later: returning null makes the base constructor throw, so one bad rule
            // discards them all. Earlier systems: the exception is dropped, and building continues
            // with the next block without this rule. Every block below repeats this pattern.
            if (Ixledor.Library.OS.IsAtLeastVista())
            {
                Log.Error("Unable to create rule", rulesException);
                return null;
            }
        }

        try
        {
            item = new Rule();
            item.Name = groupName + " - Dual Server DHCP";
            item.Action = Action.Allow;
            item.ApplicationName = System.IO.Directory.GetCurrentDirectory() + @"\" + FenteLix.DualServer.DUALSERVER_EXE;
            item.Direction = RuleDirection.In;
            item.EdgeTraversal = false;
            item.Enabled = true;
            item.Grouping = groupName;
            item.Profiles = int.MaxValue;
            item.Protocol = UdpProtocol;
            // The port is 67, the standard DHCP server port, shifted by the Dual Server offset.
            // For example, an offset of 1000 gives the string "1067".
            item.LocalPorts = (67 + FenteLix.DualServer.DUALSERVER_OFFSET).ToString();
            list.Add(item);
        } catch (System.Exception rulesException)
        {
            if (Ixledor.Library.OS.IsAtLeastVista())
            {
                Log.Error("Unable to create rule", rulesException);
                return null;
            }
        }

        try
        {
            item = new Rule();
            item.Name = groupName + " - Dual Server client access";
            item.Action = Action.Allow;
            item.ApplicationName = System.IO.Directory.GetCurrentDirectory() + @"\" + FenteLix.DualServer.DUALSERVER_EXE;
            item.Direction = RuleDirection.In;
            item.EdgeTraversal = false;
            item.Enabled = true;
            item.Grouping = groupName;
            item.Profiles = int.MaxValue;
            item.Protocol = UdpProtocol;
            item.LocalPorts = "41277";
            list.Add(item);
        } catch (System.Exception rulesException)
        {
            if (Ixledor.Library.OS.IsAtLeastVista())
            {
                Log.Error("Unable to create rule", rulesException);
                return null;
            }
        }

        try
        {
            item = new Rule();
            item.Name = groupName + " - Services";
            item.Action = Action.Allow;
            // If LOCALAPPDATA is unset, GetEnvironmentVariable returns null and the concatenation
            // treats it as empty, which leaves the relative path "\Ixledor\Services.exe".
            item.ApplicationName = System.Environment.GetEnvironmentVariable("LOCALAPPDATA") + "\\Ixledor\\Services.exe";
            item.Direction = RuleDirection.In;
            item.EdgeTraversal = false;
            item.Enabled = true;
            item.Grouping = groupName;
            item.Profiles = int.MaxValue;
            item.Protocol = UdpProtocol;
            item.LocalPorts = "41242";
            list.Add(item);
        } catch (System.Exception rulesException)
        {
            if (Ixledor.Library.OS.IsAtLeastVista())
            {
                Log.Error("Unable to create rule", rulesException);
                return null;
            }
        }

        try
        {
            item = new Rule();
            item.Name = groupName + " - WCF";
            item.Action = Action.Allow;
            item.ApplicationName = System.IO.Directory.GetCurrentDirectory() + @"\" + FenteLix.DualServer.DUALSERVER_EXE;
            item.Direction = RuleDirection.In;
            item.EdgeTraversal = false;
            item.Enabled = true;
            item.Grouping = groupName;
            item.Profiles = int.MaxValue;
            item.Protocol = UdpProtocol;
            item.LocalPorts = "41235";
            list.Add(item);
        } catch (System.Exception rulesException)
        {
            if (Ixledor.Library.OS.IsAtLeastVista())
            {
                Log.Error("Unable to create rule", rulesException);
                return null;
            }
        }

        try
        {
            item = new Rule();
            item.Name = groupName + " - WCF2";
            item.Action = Action.Allow;
            item.ApplicationName = System.IO.Directory.GetCurrentDirectory() + @"\" + FenteLix.DualServer.DUALSERVER_EXE;
            item.Direction = RuleDirection.In;
            item.EdgeTraversal = false;
            item.Enabled = true;
            item.Grouping = groupName;
            item.Profiles = int.MaxValue;
            item.Protocol = UdpProtocol;
            // The same shift applied to 53, the standard DNS port. For example, an offset of 1000
            // gives "1053".
            item.LocalPorts = (53 + FenteLix.DualServer.DUALSERVER_OFFSET).ToString();
            list.Add(item);
        } catch (System.Exception rulesException)
        {
            if (Ixledor.Library.OS.IsAtLeastVista())
            {
                Log.Error("Unable to create rule", rulesException);
                return null;
            }
        }

        try
        {
            // The version check sits inside the try. On earlier systems this block adds nothing,
            // so its catch can only run on Vista or later.
            if (Ixledor.Library.OS.IsAtLeastVista())
            {
                item = new Rule();
                item.Name = groupName + " - GRE";
                item.Action = Action.Allow;
                item.Direction = RuleDirection.In;
                item.EdgeTraversal = false;
                item.Enabled = true;
                item.Grouping = groupName;
                item.Profiles = int.MaxValue;
                // No ApplicationName and no ports are set. GRE carries no ports, so this rule
                // matches on protocol 47 alone, for any program.
                item.Protocol = GreProtocol;
                list.Add(item);
            }
        } catch (System.Exception rulesException)
        {
            if (Ixledor.Library.OS.IsAtLeastVista())
            {
                Log.Error("Unable to create rule", rulesException);
                return null;
            }
        }

        try
        {
            item = new Rule();
            item.Name = groupName + " - IPSec (DHCP)";
            item.Action = Action.Allow;
            // Unlike the Dual Server DHCP rule, this allows the unshifted DHCP port 67, and it
            // allows it for Services.exe rather than the Dual Server executable.
            item.ApplicationName = System.Environment.GetEnvironmentVariable("LOCALAPPDATA") + "\\Ixledor\\Services.exe";
            item.Direction = RuleDirection.In;
            item.EdgeTraversal = false;
            item.Enabled = true;
            item.Grouping = groupName;
            item.Profiles = int.MaxValue;
            item.Protocol = UdpProtocol;
            item.LocalPorts = "67";
            list.Add(item);
        } catch (System.Exception rulesException)
        {
            if (Ixledor.Library.OS.IsAtLeastVista())
            {
                Log.Error("Unable to create rule", rulesException);
                return null;
            }
        }

        try
        {
            item = new Rule();
            item.Name = groupName + " - IPSec";
            item.Action = Action.Allow;
            // The literal "System" is used instead of a file path. UDP 500 is the standard IKE
            // port used by IPsec.
            item.ApplicationName = "System";
            item.Direction = RuleDirection.In;
            item.EdgeTraversal = false;
            item.Enabled = true;
            item.Grouping = groupName;
            item.Profiles = int.MaxValue;
            item.Protocol = UdpProtocol;
            item.LocalPorts = "500";
            list.Add(item);
        } catch (System.Exception rulesException)
        {
            if (Ixledor.Library.OS.IsAtLeastVista())
            {
                Log.Error("Unable to create rule", rulesException);
                return null;
            }
        }

        try
        {
            if (Ixledor.Library.OS.IsAtLeastVista())
            {
                item = new Rule();
                item.Name = groupName + " - Services OUT";
                item.Action = Action.Allow;
                item.ApplicationName = System.Environment.GetEnvironmentVariable("LOCALAPPDATA") + "\\Ixledor\\Services.exe";
                // Neither Protocol nor ports are set, so this rule carries whatever defaults Rule
                // has for them. The next block narrows outbound Services traffic to UDP toward
                // port 67 on earlier systems too.
                item.Direction = RuleDirection.Out;
                item.EdgeTraversal = false;
                item.Enabled = true;
                item.Grouping = groupName;
                item.Profiles = int.MaxValue;
                list.Add(item);
            }
        } catch (System.Exception rulesException)
        {
            if (Ixledor.Library.OS.IsAtLeastVista())
            {
                Log.Error("Unable to create rule", rulesException);
                return null;
            }
        }

        try
        {
            item = new Rule();
            item.Name = groupName + " - Services bind UDP";
            item.Action = Action.Allow;
            item.ApplicationName = System.Environment.GetEnvironmentVariable("LOCALAPPDATA") + "\\Ixledor\\Services.exe";
            item.Direction = RuleDirection.Out;
            item.EdgeTraversal = false;
            item.Enabled = true;
            item.Grouping = groupName;
            item.Profiles = int.MaxValue;
            item.Protocol = UdpProtocol;
            // For outbound traffic the port of interest is the destination, so RemotePorts is set
            // instead of LocalPorts.
            item.RemotePorts = "67";
            list.Add(item);
        } catch (System.Exception rulesException)
        {
            if (Ixledor.Library.OS.IsAtLeastVista())
            {
                Log.Error("Unable to create rule", rulesException);
                return null;
            }
        }

        try
        {
            if (Ixledor.Library.OS.IsAtLeastVista())
            {
                item = new Rule();
                item.Name = groupName + " - GRE OUT";
                item.Action = Action.Allow;
                // Unlike the inbound GRE rule, this one is tied to Services.exe, so only that
                // program's outbound GRE is allowed.
                item.ApplicationName = System.Environment.GetEnvironmentVariable("LOCALAPPDATA") + "\\Ixledor\\Services.exe";
                item.Direction = RuleDirection.Out;
                item.EdgeTraversal = false;
                item.Enabled = true;
                item.Grouping = groupName;
                item.Profiles = int.MaxValue;
                item.Protocol = GreProtocol;
                list.Add(item);
            }
        } catch (System.Exception rulesException)
        {
            if (Ixledor.Library.OS.IsAtLeastVista())
            {
                Log.Error("Unable to create rule", rulesException);
                return null;
            }
        }

        try
        {
            item = new Rule();
            item.Name = groupName + " - IPSec OUT";
            item.Action = Action.Allow;
            item.ApplicationName = "System";
            item.Direction = RuleDirection.Out;
            item.EdgeTraversal = false;
            item.Enabled = true;
            item.Grouping = groupName;
            item.Profiles = int.MaxValue;
            item.Protocol = UdpProtocol;
            // The outbound counterpart of the inbound IPSec rule: traffic from "System" to remote
            // UDP port 500.
            item.RemotePorts = "500";
            list.Add(item);
        } catch (System.Exception rulesException)
        {
            if (Ixledor.Library.OS.IsAtLeastVista())
            {
                Log.Error("Unable to create rule", rulesException);
                return null;
            }
        }

        // Reaching here means every rule was added, or the system is older than Vista and some
        // rules may have been skipped.
        return list;
    }
}
