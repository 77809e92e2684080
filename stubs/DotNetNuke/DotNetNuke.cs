// Stand-in for the DotNetNuke portal host: the members this module calls, over the portal's data
// in App_Data/Portal.xml (settings saved later stay in memory) and the ASP.NET cache.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Web;
using System.Web.UI;
using System.Xml.Linq;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Entities.Portals;
using DotNetNuke.UI.Modules;

namespace DotNetNuke.Entities.Modules
{
    public class ModuleInfo
    {
        public int ModuleID, TabID, PortalID, DesktopModuleID;
        public string ModuleTitle;
        public Hashtable ModuleSettings;
    }

    public class DesktopModuleInfo
    {
        public int DesktopModuleID;
    }

    public class DesktopModuleController
    {
        /// <summary>
        /// Null where no desktop module of this name is installed for the portal.
        /// </summary>
        public static DesktopModuleInfo GetDesktopModuleByModuleName(string ModuleName, int PortalId)
        {
            XElement objDesktopModule = ModuleController.Data.Elements("DesktopModule").FirstOrDefault(e =>
                (string)e.Attribute("ModuleName") == ModuleName && ((string)e.Attribute("Portals")).Split(' ').Contains(PortalId.ToString()));
            return objDesktopModule == null ? null : new DesktopModuleInfo { DesktopModuleID = (int)objDesktopModule.Attribute("DesktopModuleID") };
        }
    }

    public class ModuleController
    {
        internal static readonly XElement Data = XElement.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "App_Data", "Portal.xml"));

        static readonly Dictionary<int, ModuleInfo> _modules = Data.Elements("Module").Select(e => new ModuleInfo
        {
            ModuleID = (int)e.Attribute("ModuleID"),
            TabID = (int)e.Attribute("TabID"),
            PortalID = (int)e.Attribute("PortalID"),
            DesktopModuleID = (int)e.Attribute("DesktopModuleID"),
            ModuleTitle = (string)e.Attribute("ModuleTitle"),
            ModuleSettings = new Hashtable(e.Elements("Setting").ToDictionary(s => (string)s.Attribute("Name"), s => (string)s.Attribute("Value")))
        }).ToDictionary(m => m.ModuleID);

        public ModuleInfo GetModule(int ModuleId) => _modules.TryGetValue(ModuleId, out ModuleInfo objModule) ? objModule : null;

        public Dictionary<int, ModuleInfo> GetTabModules(int TabId) => _modules.Values.Where(m => m.TabID == TabId).ToDictionary(m => m.ModuleID);

        /// <summary>
        /// The value is kept only in this process's memory, so it is lost on restart; DotNetNuke's
        /// ModuleController writes module settings to the portal database.
        /// </summary>
        public void UpdateModuleSetting(int ModuleId, string SettingName, string SettingValue) => _modules[ModuleId].ModuleSettings[SettingName] = SettingValue;
    }

    public class PortalModuleBase : UserControl
    {
        public ModuleInstanceContext ModuleContext { get; } = new ModuleInstanceContext();

        public ModuleInfo ModuleConfiguration { get => ModuleContext.Configuration; set => ModuleContext.Configuration = value; }

        public int ModuleId => ModuleConfiguration.ModuleID;

        public int TabId => ModuleConfiguration.TabID;

        public int PortalId => ModuleConfiguration.PortalID;

        public PortalSettings PortalSettings { get; } = new PortalSettings();

        public string LocalResourceFile { get; set; }
    }

    public class ModuleSettingsBase : PortalModuleBase
    {
        public virtual void LoadSettings() { }

        public virtual void UpdateSettings() { }
    }
}

namespace DotNetNuke.UI.Modules
{
    public class ModuleInstanceContext
    {
        public ModuleInfo Configuration { get; set; }
    }
}

namespace DotNetNuke.Entities.Portals
{
    public class PortalSettings
    {
    }
}

namespace DotNetNuke.Common.Utilities
{
    public class DataCache
    {
        public static object GetCache(string CacheKey) => HttpRuntime.Cache[CacheKey];

        public static void SetCache(string CacheKey, object objObject) => HttpRuntime.Cache.Insert(CacheKey, objObject);

        public static void RemoveCache(string CacheKey) => HttpRuntime.Cache.Remove(CacheKey);
    }
}

namespace DotNetNuke.Common
{
    public class Globals
    {
        /// <summary>
        /// The host page's URL for the current tab.
        /// </summary>
        public static string NavigateURL() => NavigateURL(int.Parse(HttpContext.Current.Request.QueryString["TabId"]));

        public static string NavigateURL(int TabID) => VirtualPathUtility.ToAbsolute("~/Default.aspx") + "?TabId=" + TabID;
    }
}

namespace DotNetNuke.Services.Exceptions
{
    public class Exceptions
    {
        /// <summary>
        /// Shows an error message in the module's place; the abort that ends a Response.Redirect
        /// goes on as it is.
        /// </summary>
        public static void ProcessModuleLoadException(Control ctrl, Exception exc)
        {
            // This stub only shows the message and never logs the exception; DotNetNuke's
            // ProcessModuleLoadException also writes the exception to its event log.
            if (exc is ThreadAbortException)
            {
                return;
            }
            ctrl.Controls.Clear();
            ctrl.Controls.Add(new LiteralControl("<div class=\"error\">Error: this module could not be loaded. " + HttpUtility.HtmlEncode(exc.Message) + "</div>"));
        }
    }
}

namespace DotNetNuke.Web.Client.ClientResourceManagement
{
    public class ClientResourceManager
    {
        public static void RegisterStyleSheet(Page page, string filePath) =>
            page.Header.Controls.Add(new LiteralControl("<link rel=\"stylesheet\" href=\"" + filePath + "\" />"));
    }
}
