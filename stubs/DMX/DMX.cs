// Stand-in for the parent document module (Welnovel.DNN.Modules.DMX.*), over its entries and
// categories in App_Data/DMX.xml.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Xml.Linq;
using ComponentArt.Web.UI;
using DotNetNuke.Common.Utilities;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Entities.Portals;
using Welnovel.DNN.Modules.DMX.Common.Settings;
using Welnovel.DNN.Modules.DMX.Entities.Entries;
using Welnovel.DNN.Modules.DMX.Framework;
using Welnovel.DNN.Modules.DMX.Security;
using TextBox = System.Web.UI.WebControls.TextBox;

namespace Welnovel.DNN.Modules.DMX.Entities.Entries
{
    public class Entry
    {
        public bool IsCollection;
        public int CollectionId;
    }

    public class EntriesController : UI.IContentProvider
    {
        /// <summary>
        /// Entries (collections and plain entries; 0 is the root collection) and categories, each
        /// with the id of its parent (-1 for none).
        /// </summary>
        private static readonly XElement _data = XElement.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "App_Data", "DMX.xml"));

        #region Methods

        /// <summary>
        /// The entries for a node "entN", the categories for a node "catN".
        /// </summary>
        private static IEnumerable<XElement> ItemsOfKind(string NodeId) => _data.Elements(NodeId.StartsWith("ent") ? "Entry" : "Category");

        /// <summary>
        /// The entry or category of the node; null where none has the id.
        /// </summary>
        private static XElement FindNode(string NodeId) => ItemsOfKind(NodeId).FirstOrDefault(e => (string)e.Attribute("Id") == NodeId.Substring(3));

        /// <summary>
        /// The node ids of the node and of its ancestors.
        /// </summary>
        internal static Hashtable GetNodeChain(string NodeId)
        {
            Hashtable objChain = new Hashtable();
            string strPrefix = NodeId.Substring(0, 3);
            for (XElement objItem = FindNode(NodeId); objItem != null; objItem = FindNode(strPrefix + objItem.Attribute("Parent").Value))
            {
                objChain[strPrefix + objItem.Attribute("Id").Value] = true;
            }
            return objChain;
        }

        /// <summary>
        /// Throws where no entry has this id.
        /// </summary>
        public static Entry GetEntry(int EntryId)
        {
            XElement objEntry = FindNode("ent" + EntryId) ?? throw new ArgumentException("No entry has the id " + EntryId + ".");
            return new Entry { IsCollection = (bool)objEntry.Attribute("IsCollection"), CollectionId = (int)objEntry.Attribute("Parent") };
        }

        /// <summary>
        /// Nodes for the collections in collection "entN", or for the subcategories of category
        /// "catN" ("cat-1" gives the top-level categories).
        /// </summary>
        private static IEnumerable<TreeViewNode> ChildNodes(string NodeId) =>
            ItemsOfKind(NodeId)
                .Where(e => e.Attribute("Parent").Value == NodeId.Substring(3) && (bool?)e.Attribute("IsCollection") != false)
                .Select(e => new TreeViewNode { ID = NodeId.Substring(0, 3) + e.Attribute("Id").Value, Text = (string)e.Attribute("Title") });

        public List<TreeViewNode> GetRootNodes(ref PortalSettings portalSettings, int TabId, int ModuleId, int RootId, ref ModuleSettings moduleSettings, User user, bool IsInGodMode) =>
            new[] { new TreeViewNode { ID = "ent" + RootId, Text = (string)FindNode("ent" + RootId).Attribute("Title") } }.Concat(ChildNodes("cat-1")).ToList();

        public void AddContentsToTreeNode(ref PortalSettings portalSettings, int TabId, int ModuleId, ref ModuleSettings moduleSettings, User user, bool IsInGodMode,
            string NodeId, ref TreeView parentTree, ref TreeViewNode node, ref Hashtable otherNodes) => AddChildNodes(node, otherNodes);

        /// <summary>
        /// Adds the node's children, and below each child whose id is in otherNodes its own.
        /// </summary>
        private static void AddChildNodes(TreeViewNode node, Hashtable otherNodes)
        {
            foreach (TreeViewNode objChild in ChildNodes(node.ID))
            {
                node.Nodes.Add(objChild);
                if (otherNodes != null && otherNodes.ContainsKey(objChild.ID))
                {
                    AddChildNodes(objChild, otherNodes);
                }
            }
        }

        #endregion
    }

    public class EntryUtils
    {
        public static Hashtable GetCollectionNodeChain(int PortalId, int CollectionId) => EntriesController.GetNodeChain("ent" + CollectionId);
    }
}

namespace Welnovel.DNN.Modules.DMX.Common
{
    public class CategoryUtils
    {
        public static Hashtable GetCategoryNodeChain(int PortalId, int CategoryId) => EntriesController.GetNodeChain("cat" + CategoryId);
    }
}

namespace Welnovel.DNN.Modules.DMX.Common.Settings
{
    public class ModuleSettings
    {
        public int RootId { get; set; }
    }

    /// <summary>
    /// The parent module's settings of one module, read from its stored settings.
    /// </summary>
    public class DMXSettings
    {
        public DMXSettings(int ModuleId)
        {
            ModuleSettings = new ModuleSettings { RootId = Convert.ToInt32(new ModuleController().GetModule(ModuleId).ModuleSettings["RootId"]) };
        }

        public ModuleSettings ModuleSettings { get; set; }
    }
}

namespace Welnovel.DNN.Modules.DMX.Framework
{
    public enum ViewType
    {
        Entry,
        Single,
        Category
    }

    /// <summary>
    /// The entry and category that the request names, -1 where it names none.
    /// </summary>
    public class Query
    {
        public int EntryId { get; } = RequestId("EntryId");

        public int CategoryId { get; } = RequestId("CategoryId");

        public ViewType ViewType => CategoryId > -1 ? ViewType.Category : ViewType.Entry;

        public Entry RequestedEntry => EntriesController.GetEntry(EntryId);

        private static int RequestId(string Key) => int.TryParse(HttpContext.Current.Request.QueryString[Key], out int intId) ? intId : -1;
    }
}

namespace Welnovel.DNN.Modules.DMX.Security
{
    /// <summary>
    /// There is no sign-in here, so the user is never in god mode.
    /// </summary>
    public class User
    {
        public bool IsInGodMode { get; }
    }
}

namespace Welnovel.DNN.Modules.DMX.UI
{
    public interface IContentProvider
    {
        List<TreeViewNode> GetRootNodes(ref PortalSettings portalSettings, int TabId, int ModuleId, int RootId, ref ModuleSettings moduleSettings, User user, bool IsInGodMode);

        void AddContentsToTreeNode(ref PortalSettings portalSettings, int TabId, int ModuleId, ref ModuleSettings moduleSettings, User user, bool IsInGodMode,
            string NodeId, ref TreeView parentTree, ref TreeViewNode node, ref Hashtable otherNodes);
    }

    public class ModuleBase : PortalModuleBase
    {
        public Query Query { get; } = new Query();

        public User User { get; } = new User();

        /// <summary>
        /// Cached under the key that the navigator's settings screen clears on a save.
        /// </summary>
        public DMXSettings Settings
        {
            get
            {
                string strCacheKey = "Settings4Module" + ModuleId + "inPortal" + PortalId;
                DMXSettings objSettings = (DMXSettings)DataCache.GetCache(strCacheKey);
                if (objSettings == null)
                {
                    objSettings = new DMXSettings(ModuleId);
                    DataCache.SetCache(strCacheKey, objSettings);
                }
                return objSettings;
            }
        }
    }
}

namespace Welnovel.DNN.Modules.DMX.Controls.Admin
{
    /// <summary>
    /// Shows and stores the module's root collection.
    /// </summary>
    public class Settings : ModuleSettingsBase
    {
        private readonly TextBox _txtRootId = new TextBox { ID = "txtRootId" };

        public Settings()
        {
            Controls.Add(new LiteralControl("<label>Root collection</label> "));
            Controls.Add(_txtRootId);
        }

        public override void LoadSettings() => _txtRootId.Text = new DMXSettings(ModuleId).ModuleSettings.RootId.ToString();

        public override void UpdateSettings() => new ModuleController().UpdateModuleSetting(ModuleId, "RootId", int.Parse(_txtRootId.Text).ToString());
    }
}
