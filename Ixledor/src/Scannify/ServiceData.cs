namespace Scannify
{
    public enum CategoryServiceData
    {
        FileShare,
        Other
    }

    /// <summary>
    /// A service found on a client; DeviceListItem shows one DeviceTile per identifier.
    /// </summary>
    public abstract class BaseServiceData
    {
        public string Description;
        public string Action;
        private string name;
        private string identifier;
        private string iconName;
        private CategoryServiceData category;
        private object protocol;

        protected BaseServiceData(string name, string identifier, string iconName, CategoryServiceData category, object protocol)
        {
            this.name = name;
            this.identifier = identifier;
            this.iconName = iconName;
            this.category = category;
            this.protocol = protocol;
        }

        public string getName()
        {
            return name;
        }

        public string getIdentifier()
        {
            return identifier;
        }

        public string getIconName()
        {
            return iconName;
        }

        public CategoryServiceData getCategory()
        {
            return category;
        }

        public object getProtocol()
        {
            return protocol;
        }
    }

    /// <summary>
    /// A service announced over mDNS, e.g. "_http._tcp"; a later announcement with a name replaces the earlier one.
    /// </summary>
    public class MdnsServiceData : BaseServiceData
    {
        public MdnsServiceData(string name, string identifier, string iconName, CategoryServiceData category, string protocol)
            : base(name, identifier, iconName, category, protocol)
        {
        }
    }

    /// <summary>
    /// The client's own file-share listener (it answered GET_HOST_INFO); its action picks files and sends them.
    /// </summary>
    public class ServiceIxledorFileShare : BaseServiceData
    {
        public ServiceIxledorFileShare(string ip, string hostName)
            : base("Personal Cloud", "ixledor-fileshare", "fileshare", CategoryServiceData.FileShare, "ixledor-ft")
        {
            Description = string.IsNullOrEmpty(hostName) ? ip : hostName;
            Action = "Send Files";
        }
    }
}
