namespace Ixledor.ServiceComms.IxledorNOWServiceClient {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class IxledorWCFClient : System.ServiceModel.ClientBase<IxledorWCF>, IxledorWCF {
        
        public IxledorWCFClient() {
        }
        
        public IxledorWCFClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public IxledorWCFClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public IxledorWCFClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public IxledorWCFClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public ActionResult GetLastResult() {
            return base.Channel.GetLastResult();
        }
        
        public void GetDumpLog(string directory) {
            base.Channel.GetDumpLog(directory);
        }
        
        public ActionResult Start() {
            return base.Channel.Start();
        }
        
        public ActionResult StartWith(HotspotSettings options) {
            return base.Channel.StartWith(options);
        }
        
        public IxledorInfo GetInfo() {
            return base.Channel.GetInfo();
        }
        
        public ActionResult Stop() {
            return base.Channel.Stop();
        }
        
        public ActionResult Reload() {
            return base.Channel.Reload();
        }
        
        public ActionResult ReloadWith(HotspotSettings options) {
            return base.Channel.ReloadWith(options);
        }
        
        public bool GetRunning() {
            return base.Channel.GetRunning();
        }
        
        public Ixledor.ServiceComms.IxledorNOWServiceClient.SharingStatus GetStatus() {
            return base.Channel.GetStatus();
        }
        
        public void SetReporterBrowser(string browser) {
            base.Channel.SetReporterBrowser(browser);
        }
        
        public void ReportUIEvent(string section, string feature, string action) {
            base.Channel.ReportUIEvent(section, feature, action);
        }
        
        public void ReportUIEventValue(string section, string feature, string action, int value) {
            base.Channel.ReportUIEventValue(section, feature, action, value);
        }
        
        public void SetDoNotTrack(bool doNotTrack) {
            base.Channel.SetDoNotTrack(doNotTrack);
        }
        
        public bool GetDoNotTrack() {
            return base.Channel.GetDoNotTrack();
        }
        
        public void RemoveClientData(IxledorNOWClientData c) {
            base.Channel.RemoveClientData(c);
        }
        
        public void UpdateClientData(IxledorNOWClientData c) {
            base.Channel.UpdateClientData(c);
        }
        
        public IxledorState GetState() {
            return base.Channel.GetState();
        }
        
        public bool IsOnVPN() {
            return base.Channel.IsOnVPN();
        }
        
        public void SetUseUPnPServer(bool use) {
            base.Channel.SetUseUPnPServer(use);
        }
        
        public void SetUPnPForwarding(bool use) {
            base.Channel.SetUPnPForwarding(use);
        }
        
        public void SetPowerManagement(PowerManagementState power) {
            base.Channel.SetPowerManagement(power);
        }
        
        public void SetPausePolicy(PausePolicy policy) {
            base.Channel.SetPausePolicy(policy);
        }
        
        public void SetNxDomainHandling(NxDomainState state) {
            base.Channel.SetNxDomainHandling(state);
        }
        
        public bool GetUPnPServer() {
            return base.Channel.GetUPnPServer();
        }
        
        public PowerManagementState GetPowerManagement() {
            return base.Channel.GetPowerManagement();
        }
        
        public PausePolicy GetPausePolicy() {
            return base.Channel.GetPausePolicy();
        }
        
        public NxDomainState GetNxDomainHandling() {
            return base.Channel.GetNxDomainHandling();
        }
        
        public bool GetUPnPForwarding() {
            return base.Channel.GetUPnPForwarding();
        }
        
        public bool IsUPnPServerRunning() {
            return base.Channel.IsUPnPServerRunning();
        }
        
        public bool HaveUPnPForwardingServer() {
            return base.Channel.HaveUPnPForwardingServer();
        }
        
        public bool IsNatting() {
            return base.Channel.IsNatting();
        }
        
        public WinPkLib.NAT.InterfaceData GetNATConfigUpstream() {
            return base.Channel.GetNATConfigUpstream();
        }
        
        public WinPkLib.NAT.InterfaceData GetNATConfigDownstream() {
            return base.Channel.GetNATConfigDownstream();
        }
        
        public void SetClientAccessInternet(IxledorNOWClientData c, bool allow) {
            base.Channel.SetClientAccessInternet(c, allow);
        }
        
        public void SetClientAccessLocal(IxledorNOWClientData c, bool allow) {
            base.Channel.SetClientAccessLocal(c, allow);
        }
        
        public IxledorNOWClientData[] GetClients() {
            return base.Channel.GetClients();
        }
        
        public HotspotSettings[] GetClonableNetworks() {
            return base.Channel.GetClonableNetworks();
        }
        
        public Ixledor.Plugin.Settings.PluginSetting GetPluginSetting(string plugin, string setting) {
            return base.Channel.GetPluginSetting(plugin, setting);
        }
        
        public void SetPluginSetting(string plugin, Ixledor.Plugin.Settings.PluginSetting setting) {
            base.Channel.SetPluginSetting(plugin, setting);
        }
        
        public void NotifyIdleState(string userGuid, bool isIdle) {
            base.Channel.NotifyIdleState(userGuid, isIdle);
        }
        
        public ClientAccessRights GetDefaultClientAccessRights() {
            return base.Channel.GetDefaultClientAccessRights();
        }
        
        public void SetDefaultClientAccessRights(ClientAccessRights car) {
            base.Channel.SetDefaultClientAccessRights(car);
        }
        
        public void SetClientAccessInternetAll(bool allow) {
            base.Channel.SetClientAccessInternetAll(allow);
        }
        
        public void SetClientAccessLocalAll(bool allow) {
            base.Channel.SetClientAccessLocalAll(allow);
        }
        
        public void SetDefaultClientAccessRightsRecursive(ClientAccessRights car) {
            base.Channel.SetDefaultClientAccessRightsRecursive(car);
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "3.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="InterfaceState", Namespace="http://schemas.datacontract.org/2004/07/FenteLix")]
    public enum InterfaceState {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ERROR,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        HARDDISABLED,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SOFTDISABLED,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DISCONNECTED,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        ENABLED,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Connected,
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Connecting,
    }
}
