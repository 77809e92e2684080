/*
 * Renders a tree of categories and entry collections, opening the branch that matches the current
 * request. On the first request, Page_Load sizes the tree from the cached navigator settings and
 * picks a node id: "cat" or "ent" followed by a number. initTreeView then gets root nodes from the
 * content provider, fills each one using the chain of nodes leading to that id, and selects the
 * node. PreRender adds the client script and stylesheet on every request. Module settings pass by
 * ref through each provider call and are written back afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using DotNetNuke.Services.Exceptions;
using DotNetNuke.Entities.Modules;
using Welnovel.DNN.Modules.DMX.Common;
using Welnovel.DNN.Modules.DMX.Entities.Entries;
using Welnovel.DNN.Modules.DMX.Framework;
using Welnovel.DNN.Modules.DMX.Security;
using ComponentArt.Web.UI;

namespace Welnovel.DNN.Modules.DMX.Navigator
{
    /// 	<summary>
    /// 	The View class for the Navigator module.
    /// 	</summary>
    public class Navigator : Welnovel.DNN.Modules.DMX.UI.ModuleBase
    {
        protected ComponentArt.Web.UI.TreeView tvNavigate;

        #region Constructors

        public Navigator()
        {
            this.Load += Page_Load;
            this.PreRender += Page_PreRender;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        ///   Sizes the tree and fills it, selecting the requested category or collection.
        /// </summary>
        /// <param name = "sender"></param>
        /// <param name = "e"></param>
        private void Page_Load(object sender, System.EventArgs e)
        {
            try
            {
                // The tree is built only on the first request; postbacks leave it as view state
                // restores it.
                if (!IsPostBack)
                {
                    // A height or width of zero or less leaves the tree's size unchanged.
                    if (this.NavigatorSettings.Height > 0)
                    {
                        tvNavigate.Height = Unit.Pixel(this.NavigatorSettings.Height);
                    }

                    if (this.NavigatorSettings.Width > 0)
                    {
                        tvNavigate.Width = Unit.Pixel(this.NavigatorSettings.Width);
                    }

                    // A category id takes precedence over an entry id. Entry id 0 selects "ent0".
                    // A plain entry selects its collection, so entry 42 in collection 7 gives
                    // "ent7". With neither id set, initTreeView chooses from the view type.
                    if (Query.CategoryId > -1)
                    {
                        initTreeView("cat" + Query.CategoryId);
                    }
                    else if (Query.EntryId == 0)
                    {
                        initTreeView("ent0");
                    }
                    else if (Query.EntryId > -1)
                    {
                        if (Query.RequestedEntry.IsCollection)
                        {
                            initTreeView("ent" + Query.EntryId);
                        }
                        else
                        {
                            initTreeView("ent" + Query.RequestedEntry.CollectionId);
                        }
                    }
                    else
                    {
                        initTreeView("");
                    }
                }
            }
            catch (System.Exception exc)
            {
                //Module failed to load
                Exceptions.ProcessModuleLoadException(this, exc);
            }
        }

        private void Page_PreRender(object sender, System.EventArgs e)
        {
            // Runs in PreRender, so postbacks get the script and stylesheet too; the key
            // "navigator" keeps the script include from being added twice.
            Page.ClientScript.RegisterClientScriptInclude("navigator", ResolveUrl("~/DesktopModules/Welnovel/DMX/Addons/Navigator/Navigator.js"));
            DotNetNuke.Web.Client.ClientResourceManagement.ClientResourceManager.RegisterStyleSheet(this.Page, this.ResolveUrl("~/DesktopModules/Welnovel/DMX/module.css"));
        }

        #endregion

        #region Self Defined Functions
        /// <summary>
        /// selectedId is either "" or a "cat"/"ent" prefix plus an integer. If it is "" and the
        /// view type offers nothing, no node is selected and otherNodes stays null.
        /// </summary>
        private void initTreeView(string selectedId)
        {
            Hashtable otherNodes = null;

            if (selectedId == "")
            {
                switch (Query.ViewType)
                {
                    case ViewType.Entry:
                    case ViewType.Single:
                        // Here only ids above zero choose a node, unlike Page_Load, which maps
                        // entry 0 to "ent0".
                        if (Query.EntryId > 0)
                        {
                            if (Query.RequestedEntry.IsCollection)
                            {
                                selectedId = "ent" + Query.EntryId;
                            }
                            else
                            {
                                selectedId = "ent" + Query.RequestedEntry.CollectionId;
                            }
                        }
                        break;
                    case ViewType.Category:
                        if (Query.CategoryId > 0)
                        {
                            selectedId = "cat" + Query.CategoryId;
                        }
                        break;
                }
            }

            // Strips the three-letter prefix and parses the rest, so "cat12" gives 12. The
            // returned hashtable of chained nodes is passed to every AddContentsToTreeNode call
            // below.
            if (selectedId.StartsWith("ent"))
            {
                otherNodes = EntryUtils.GetCollectionNodeChain(PortalId, int.Parse(selectedId.Substring(3)));
            }
            else if (selectedId.StartsWith("cat"))
            {
                otherNodes = CategoryUtils.GetCategoryNodeChain(PortalId, int.Parse(selectedId.Substring(3)));
            }

            // Cleared first so the root nodes are not added a second time.
            tvNavigate.Nodes.Clear();

            Welnovel.DNN.Modules.DMX.UI.IContentProvider contentProvider = new EntriesController();

            DotNetNuke.Entities.Portals.PortalSettings portalSettings = PortalSettings;
            Welnovel.DNN.Modules.DMX.Common.Settings.ModuleSettings moduleSettings = Settings.ModuleSettings;
            // Module settings are copied to a local because a property cannot be passed by ref.
            // The value is written back so any change the provider makes is kept.
            List<ComponentArt.Web.UI.TreeViewNode> rootNodes = contentProvider.GetRootNodes(ref portalSettings, TabId, ModuleId, Settings.ModuleSettings.RootId, ref moduleSettings, User, User.IsInGodMode);
            Settings.ModuleSettings = moduleSettings;

            foreach (ComponentArt.Web.UI.TreeViewNode rootNode in rootNodes)
            {
                // Root nodes whose ids have any other prefix are left out of the tree.
                if (rootNode.ID.StartsWith("ent") || rootNode.ID.StartsWith("cat"))
                {
                    tvNavigate.Nodes.Add(rootNode);

                    // Add the section below every time a node is expanded on the client
                    portalSettings = PortalSettings;
                    // Fresh copies are taken before each call, since the previous call may have
                    // replaced the settings through ref.
                    moduleSettings = Settings.ModuleSettings;
                    ComponentArt.Web.UI.TreeViewNode node = rootNode;
                    ComponentArt.Web.UI.TreeView parentTree = null;
                    contentProvider.AddContentsToTreeNode(ref portalSettings, TabId, ModuleId, ref moduleSettings, User, User.IsInGodMode, rootNode.ID, ref parentTree, ref node, ref otherNodes);
                    Settings.ModuleSettings = moduleSettings;
                }
            }
            
            // Selection uses the id as built above; if no added node carries that id, the lookup
            // finds nothing to select.
            if (selectedId != "")
            {
                tvNavigate.SelectedNode = tvNavigate.FindNodeById(selectedId);
            }
        }

        private string _baseUrl;

        /// <summary>
        /// Built once per control instance from the tab's URL, ending in "&amp;" or "?" so callers
        /// can append "name=value" directly. For example, "/Default.aspx?tabid=5" becomes
        /// "/Default.aspx?tabid=5&amp;", while a URL without ".aspx?" gets "?".
        /// </summary>
        public string BaseUrl
        {
            get
            {
                if (_baseUrl == null)
                {
                    _baseUrl = DotNetNuke.Common.Globals.NavigateURL(TabId);
                    if (_baseUrl.ToLower().Contains(".aspx?"))
                    {
                        _baseUrl += "&";
                    }
                    else
                    {
                        _baseUrl += "?";
                    }
                }
                return _baseUrl;
            }
        }

        private NavigatorSettings _navigatorSettings;

        /// <summary>
        /// Fetched through the data cache on first access; the setter replaces it for this control
        /// instance only.
        /// </summary>
        public NavigatorSettings NavigatorSettings
        {
            get
            {
                if (_navigatorSettings == null)
                {
                    _navigatorSettings = NavigatorSettings.GetNavigatorSettings(ModuleId);
                }
                return _navigatorSettings;
            }
            set
            {
                _navigatorSettings = value;
            }
        }

        #endregion
    }

}
