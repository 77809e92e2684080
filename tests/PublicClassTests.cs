/*
 * Unit tests for the module's public helpers, run against the portal data that the DotNetNuke stub
 * loads from App_Data/Portal.xml: listing the DMX module instances on a tab, and reading and
 * saving navigator settings through their cache.
 */
using System.Linq;
using Welnovel.DNN.Modules.DMX.Navigator;
using Xunit;

namespace Welnovel.DNN.Modules.DMX.Navigator.Tests
{
    public class PublicClassTests
    {
        [Fact]
        public void GetDMXModulesOnTabListsTheParentModulesInstancesWhereItIsInstalled()
        {
            // Each result is cast to Globals.DMXModule and flattened to "Name ModuleId", so the
            // comparison checks both which instances come back and their order.
            var objModules = Globals.GetDMXModulesOnTab(0, 1).Cast<Globals.DMXModule>().Select(m => m.Name + " " + m.ModuleId);
            Assert.Equal(new[] { "Documents 10", "Archive 11" }, objModules);
            Assert.Empty(Globals.GetDMXModulesOnTab(0, 2));
            Assert.Empty(Globals.GetDMXModulesOnTab(1, 3));
        }

        [Fact]
        public void NavigatorSettingsReadsDefaultsAndStoredValues()
        {
            // Module 12 is expected to give 320 by 200, which the test name treats as the
            // defaults, while module 20 is expected to give its stored 150 by 180.
            NavigatorSettings objDefaults = NavigatorSettings.GetNavigatorSettings(12);
            Assert.Equal(new[] { 320, 200 }, new[] { objDefaults.Height, objDefaults.Width });
            NavigatorSettings objStored = NavigatorSettings.GetNavigatorSettings(20);
            Assert.Equal(new[] { 150, 180 }, new[] { objStored.Height, objStored.Width });
        }

        [Fact]
        public void SaveSettingsStoresAndDropsTheCachedSettings()
        {
            // Reads module 13's settings once first, so a copy is cached; the read after
            // SaveSettings only shows 400 by 250 if saving dropped that cached copy.
            NavigatorSettings.GetNavigatorSettings(13);
            new NavigatorSettings(13) { Height = 400, Width = 250 }.SaveSettings();
            NavigatorSettings objSettings = NavigatorSettings.GetNavigatorSettings(13);
            Assert.Equal(new[] { 400, 250 }, new[] { objSettings.Height, objSettings.Width });
        }
    }
}
