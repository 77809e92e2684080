/*
 * Edit form for the navigator's height and width, shown alongside an embedded shared settings
 * control. Page_Init hands the module configuration and resource file to the embedded control.
 * LoadSettings fills the text boxes on the first request. UpdateSettings saves the embedded
 * control's settings, then the height and width, clears cached settings and redirects back to the
 * module's page.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Services.Exceptions;

namespace Welnovel.DNN.Modules.DMX.Navigator
{

	/// -----------------------------------------------------------------------------
    /// <summary>
    /// The Settings class manages Module Settings
    /// </summary>
    /// -----------------------------------------------------------------------------
    public class Settings : ModuleSettingsBase
    {
        protected UserControl plHeight;
        protected TextBox txtHeight;
        protected CompareValidator cvHeight;
        protected RequiredFieldValidator rfvHeight;
        protected UserControl plWidth;
        protected TextBox txtWidth;
        protected CompareValidator cvWidth;
        protected RequiredFieldValidator rfvWidth;
        protected Welnovel.DNN.Modules.DMX.Controls.Admin.Settings ctlDmxSettings;

        #region Constructors

        public Settings()
        {
            this.Init += Page_Init;
        }

		#endregion

		#region Event Handlers


		/// <summary>
        /// Loads the module settings into the form
        /// </summary>
        public override void LoadSettings()
        {
            try
            {
                if (!this.Page.IsPostBack)
                {
                    ctlDmxSettings.LoadSettings();

                    // Built directly rather than through GetNavigatorSettings, so the data cache
                    // is not consulted.
                    NavigatorSettings navSettings = new NavigatorSettings(this.ModuleId);

                    txtHeight.Text = navSettings.Height.ToString();
                    txtWidth.Text = navSettings.Width.ToString();
                }
            }
			catch (Exception exc)
            {
                Exceptions.ProcessModuleLoadException(this, exc);
            }
        }

        #endregion

        #region Optional Interfaces

        /// <summary>
        /// Saves the module settings
        /// </summary>
        public override void UpdateSettings()
        {
            try
            {
                ctlDmxSettings.UpdateSettings();

                NavigatorSettings navSettings = new NavigatorSettings(ModuleId);

                // int.Parse throws on text that is not a whole number. The exception goes to the
                // module error handler, and nothing after it is saved or cleared, nor is the
                // redirect made. The embedded control's settings have already been updated by
                // then.
                navSettings.Height = int.Parse(txtHeight.Text);
                navSettings.Width = int.Parse(txtWidth.Text);
                navSettings.SaveSettings();

                // clear the cached Settings for this module
                string strCacheKey = "Settings4Module" + ModuleId + "inPortal" + PortalId;
                // Evicts a second cache entry keyed by module and portal; module 15 in portal 0
                // gives "Settings4Module15inPortal0".
                Cache.Remove(strCacheKey);

                // re-direct back to the module's page
                Response.Redirect(DotNetNuke.Common.Globals.NavigateURL(), true);
            }
            catch (Exception exc)
            {
                Exceptions.ProcessModuleLoadException(this, exc);
            }
        }

        #endregion

        #region Self Defined Functions

        /// <summary>
        /// Runs at Init so the embedded control has its configuration and resource file before it
        /// is used.
        /// </summary>
        private void Page_Init(object sender, EventArgs e)
        {
            this.ctlDmxSettings.ModuleConfiguration = this.ModuleConfiguration;
            this.ctlDmxSettings.ModuleContext.Configuration = this.ModuleConfiguration;
            this.ctlDmxSettings.LocalResourceFile = "DesktopModules/Welnovel/DMX/Admin/App_LocalResources/Settings";
        }
        #endregion

    }

}
