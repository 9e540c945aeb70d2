// Stand-in for the Windows firewall library (gma.Windows.Firewall): the rules the service adds are kept in
// memory; the machine's firewall is left alone.
using System.Collections.Generic;

namespace gma.Windows.Firewall
{
    public enum Action { Allow }

    public enum RuleDirection { In, Out }

    public class Rule
    {
        public string Name, ApplicationName, Grouping, LocalPorts, RemotePorts;
        public Action Action;
        public RuleDirection Direction;
        public bool EdgeTraversal, Enabled;
        public int Profiles, Protocol;
    }

    public static class FirewallManager
    {
        public static readonly List<Rule> Rules = new List<Rule>();

        public static void Add(Rule rule)
        {
            Remove(rule.Name);
            Rules.Add(rule);
        }

        public static void Remove(string name)
        {
            Rules.RemoveAll(r => r.Name == name);
        }
    }
}
