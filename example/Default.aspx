<%@ Page Language="C#" %>
<%@ Import Namespace="DotNetNuke.Entities.Modules" %>
<%-- The host page, doing the portal's part: ?TabId=N shows each navigator module on tab N, and
     &ctl=Settings&ModuleId=M the settings screen of module M. --%>
<script runat="server">
    private const string ModulePath = "~/DesktopModules/Welnovel/DMX/Addons/Navigator/";
    private ModuleSettingsBase _ctlSettings;

    private void Page_Init(object sender, EventArgs e)
    {
        ModuleController objModules = new ModuleController();
        if (Request.QueryString["ctl"] == "Settings")
        {
            _ctlSettings = (ModuleSettingsBase)LoadControl(ModulePath + "Settings.ascx");
            _ctlSettings.ModuleConfiguration = objModules.GetModule(int.Parse(Request.QueryString["ModuleId"]));
            phModules.Controls.Add(_ctlSettings);
            cmdUpdate.Visible = true;
            return;
        }
        foreach (ModuleInfo objModule in objModules.GetTabModules(int.Parse(Request.QueryString["TabId"])).Values)
        {
            DesktopModuleInfo objNavigator = DesktopModuleController.GetDesktopModuleByModuleName("Welnovel\\DMX Navigator", objModule.PortalID);
            if (objNavigator != null && objModule.DesktopModuleID == objNavigator.DesktopModuleID)
            {
                PortalModuleBase ctlModule = (PortalModuleBase)LoadControl(ModulePath + "Navigator.ascx");
                ctlModule.ModuleConfiguration = objModule;
                phModules.Controls.Add(new LiteralControl("<h2>" + Server.HtmlEncode(objModule.ModuleTitle) + "</h2>"));
                phModules.Controls.Add(ctlModule);
                phModules.Controls.Add(new LiteralControl("<p><a href=\"Default.aspx?TabId=" + objModule.TabID + "&amp;ctl=Settings&amp;ModuleId=" + objModule.ModuleID + "\">Settings</a></p>"));
            }
        }
    }

    private void Page_Load(object sender, EventArgs e)
    {
        if (_ctlSettings != null && !IsPostBack)
        {
            _ctlSettings.LoadSettings();
        }
    }

    private void cmdUpdate_Click(object sender, EventArgs e)
    {
        if (Page.IsValid)
        {
            _ctlSettings.UpdateSettings();
        }
    }
</script>
<html>
<head runat="server"><title>Portal</title></head>
<body>
<form runat="server">
<asp:PlaceHolder ID="phModules" runat="server" />
<asp:Button ID="cmdUpdate" runat="server" Text="Update" Visible="false" OnClick="cmdUpdate_Click" />
</form>
</body>
</html>
