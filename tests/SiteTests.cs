using System;
using System.Diagnostics;
using System.Net;
using System.Threading;
using Xunit;

namespace Welnovel.DNN.Modules.DMX.Navigator.Tests
{
    /// <summary>
    /// Serves the built example site with example/run on ports of its own.
    /// </summary>
    public class Site : IDisposable
    {
        private const string Url = "http://127.0.0.1:8090/Default.aspx?TabId=";

        private readonly Process _server = Process.Start(new ProcessStartInfo("env", "NOBUILD=1 PORT=8090 FCGI_PORT=9090 " + AppDomain.CurrentDomain.BaseDirectory + "/../../../example/run")
        {
            UseShellExecute = false
        });

        public Site()
        {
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

        public static string Get(string query) => new WebClient().DownloadString(Url + query);

        public void Dispose() => Process.Start("kill", _server.Id.ToString()).WaitForExit();
    }

    public class SiteTests : IClassFixture<Site>
    {
        [Fact]
        public void ViewShowsTheRootCollectionAndTopLevelCategoriesAtTheDefaultSize()
        {
            string strPage = Site.Get("1");
            Assert.Contains("<h2>Navigator</h2><script type=\"text/javascript\">var navigatorBaseUrl = '/Default.aspx?TabId=1&';", strPage);
            Assert.Contains("style=\"height:320px;width:200px;\"", strPage);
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
        public void UnknownEntryGivesTheErrorMessageInsteadOfATree()
        {
            string strPage = Site.Get("1&EntryId=99");
            Assert.Contains("<div class=\"error\">Error: this module could not be loaded. No entry has the id 99.</div>", strPage);
            Assert.DoesNotContain("data-id", strPage);
        }
    }
}
