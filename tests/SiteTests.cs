/*
 * End-to-end tests that start the built example site through example/run and check the HTML the
 * navigator view and its settings screen render. Site is an xUnit class fixture, so it is built
 * once for all SiteTests: its constructor starts the server and polls it until it answers, and
 * Dispose kills it. Post replays a fetched page's inputs, including ASP.NET's hidden state fields,
 * with chosen values changed. All tests talk to the one server process, so settings a test saves
 * for module 13 stay in place for the tests that run after it.
 */
using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace Welnovel.DNN.Modules.DMX.Navigator.Tests
{
    /// <summary>
    /// Serves the built example site with example/run on ports of its own.
    /// </summary>
    public class Site : IDisposable
    {
        public const string Root = "http://127.0.0.1:8090/";

        private const string Url = Root + "Default.aspx?TabId=";

        /// <summary>
        /// NOBUILD, PORT and FCGI_PORT go to example/run through env; the script path is taken
        /// three folders above the test binaries' folder.
        /// </summary>
        private readonly Process _server = Process.Start(new ProcessStartInfo("env", "NOBUILD=1 PORT=8090 FCGI_PORT=9090 " + AppDomain.CurrentDomain.BaseDirectory + "/../../../example/run") { UseShellExecute = false });

        public Site()
        {
            // A WebException is caught only while intTry is below 60, so the server gets 61 tries
            // one second apart; the 61st failure escapes and the fixture fails to build.
            for (int intTry = 0; ; intTry++)
            {
                try
                {
                    Get("1");
                    return;
                }
                catch (WebException) when (intTry < 60)
                {
                    Thread.Sleep(1000);
                }
            }
        }

        /// <summary>
        /// DownloadString throws WebException when the server is down or answers with an error
        /// status, which is what the constructor's retry loop catches.
        /// </summary>
        public static string Get(string query) => new WebClient().DownloadString(Url + query);

        /// <summary>
        /// Posts the page's inputs back, with the one whose name ends in a change's "name=" set to
        /// its value.
        /// </summary>
        public static string Post(string query, string page, params string[] changes)
        {
            NameValueCollection objForm = new NameValueCollection();
            // An input without a value attribute gets an empty string, because a failed Match
            // gives an empty group value; HtmlDecode undoes the encoding of attribute values such
            // as the hidden view state.
            foreach (Match objInput in Regex.Matches(page, "<input [^>]*>"))
            {
                objForm[Regex.Match(objInput.Value, "name=\"([^\"]*)").Groups[1].Value] = WebUtility.HtmlDecode(Regex.Match(objInput.Value, "value=\"([^\"]*)").Groups[1].Value);
            }
            foreach (string strChange in changes)
            {
                // A change such as "$txtHeight=400" sets the one key ending in "$txtHeight";
                // Single throws if no key or more than one key ends that way, and only the text
                // between the first and second '=' is used as the value.
                objForm[objForm.AllKeys.Single(k => k.EndsWith(strChange.Split('=')[0]))] = strChange.Split('=')[1];
            }
            // UploadValues sends the collection as a form-encoded POST, which ASP.NET treats as a
            // postback of the page.
            return Encoding.UTF8.GetString(new WebClient().UploadValues(Url + query, objForm));
        }

        /// <summary>
        /// WaitForExit waits for the kill command to finish, not for the server process itself to
        /// end.
        /// </summary>
        public void Dispose() => Process.Start("kill", _server.Id.ToString()).WaitForExit();
    }

    public class SiteTests : IClassFixture<Site>
    {
        /// <summary>
        /// The settings control of module 13 on tab 2.
        /// </summary>
        private const string SettingsPage = "2&ctl=Settings&ModuleId=13";

        [Fact]
        public void ViewShowsTheRootCollectionAndTopLevelCategoriesAtTheDefaultSize()
        {
            string strPage = Site.Get("1");
            // The script builds node links by appending to this base URL, so it must end in '&'.
            Assert.Contains("navigatorBaseUrl = '/Default.aspx?TabId=1&';", strPage);
            Assert.Contains("style=\"height:320px;width:200px;\"", strPage);
            // The tree starts with the root entry ent0, followed by the top-level categories cat1
            // and cat3 in that order.
            Assert.Matches("<ul><li data-id=\"ent0\">.*</ul></li><li data-id=\"cat1\">.*</ul></li><li data-id=\"cat3\">", strPage);
            Assert.Matches("(?s)<head>.*<link rel=\"stylesheet\" href=\"/DesktopModules/Welnovel/DMX/module.css\" />.*</head>", strPage);
            Assert.Contains("<script src=\"/DesktopModules/Welnovel/DMX/Addons/Navigator/Navigator.js\"", strPage);
        }

        [Theory]
        [InlineData("&CategoryId=2", "cat2")]
        [InlineData("&EntryId=0", "ent0")]
        [InlineData("&EntryId=2", "ent2")]
        [InlineData("&EntryId=4", "ent3")]
        public void RequestSelectsItsNodeWithItsBranchLoaded(string query, string nodeId)
        {
            Assert.Matches("<li data-id=\"" + nodeId + "\" class=\"selected\"", Site.Get("1" + query));
        }

        [Fact]
        public void NodeClickGoesToTheBaseUrlWithTheNodesId()
        {
            // Node reads Navigator.js from standard input after a fake window and base URL 'B?',
            // so each navigatorNodeSelect call's resulting href can be printed and compared.
            Process objNode = Process.Start(new ProcessStartInfo("node") { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true });
            objNode.StandardInput.Write("var window = { location: {} }, navigatorBaseUrl = 'B?';" + new WebClient().DownloadString(Site.Root + "DesktopModules/Welnovel/DMX/Addons/Navigator/Navigator.js")
                + "navigatorNodeSelect('ent3'); console.log(window.location.href); navigatorNodeSelect('cat2'); console.log(window.location.href);");
            // Closing standard input ends the script, so node runs it and exits and ReadToEnd can
            // return.
            objNode.StandardInput.Close();
            Assert.Equal("B?EntryId=3\nB?CategoryId=2\n", objNode.StandardOutput.ReadToEnd());
        }

        [Fact]
        public void UnknownEntryGivesTheErrorMessageInsteadOfATree()
        {
            string strPage = Site.Get("1&EntryId=99");
            // The error div replaces the module's controls, which is why no tree node with a
            // data-id is left in the page.
            Assert.Contains("<div class=\"error\">Error: this module could not be loaded. No entry has the id 99.</div>", strPage);
            Assert.DoesNotContain("data-id", strPage);
        }

        [Fact]
        public void SettingsScreenSavesTheSizeAndReturnsToTheTab()
        {
            string strPage = Site.Get(SettingsPage);
            // The markup puts value before name, and the name carries a control prefix that \w+\$
            // matches.
            Assert.Matches("(?s)value=\"320\" name=\"\\w+\\$txtHeight\".*value=\"200\" name=\"\\w+\\$txtWidth\"", strPage);
            strPage = Site.Post(SettingsPage, strPage, "$txtHeight=400", "$txtWidth=250");
            Assert.Contains("style=\"height:400px;width:250px;\"", strPage);
            Assert.Matches("(?s)value=\"400\" name=\"\\w+\\$txtHeight\".*value=\"250\" name=\"\\w+\\$txtWidth\"", Site.Get(SettingsPage));
        }

        [Fact]
        public void SavedRootIdChangesTheRootOfTheTree()
        {
            // Shows tab 2 once before the save, so the last request shows the tree after a save
            // made while the module had already been displayed.
            Site.Get("2");
            Site.Post(SettingsPage, Site.Get(SettingsPage), "$txtRootId=1");
            Assert.Matches("<ul><li data-id=\"ent1\">.*?Projects</a><ul><li data-id=\"ent2\"", Site.Get("2"));
        }

        [Fact]
        public void EmptyHeightIsRefusedAndNothingStored()
        {
            string strBefore = Site.Get(SettingsPage);
            // The empty height should fail validation, so the root id of 5 sent in the same post
            // must not be saved; the root id field is compared before and after to show this.
            string strPage = Site.Post(SettingsPage, strBefore, "$txtHeight=", "$txtRootId=5");
            Assert.Contains(">Height is required.</span>", strPage);
            Assert.Equal(Regex.Match(strBefore, "value=\"\\d+\" name=\"\\S+txtRootId").Value, Regex.Match(Site.Get(SettingsPage), "value=\"\\d+\" name=\"\\S+txtRootId").Value);
        }
    }
}
