using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace DORLERO.Tests {
	/// <summary>
	/// The example site, started with examples/serve as the README says, and stopped after the tests.
	/// </summary>
	public class ExampleSite : IDisposable {
		public readonly string Url;
		readonly Process serve;

		public ExampleSite() {
			string root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../.."));
			ProcessStartInfo start = new ProcessStartInfo("bash", Path.Combine(root, "examples/serve")) { UseShellExecute = false };
			start.EnvironmentVariables["PORT"] = FreePort().ToString();
			start.EnvironmentVariables["FASTCGI_PORT"] = FreePort().ToString();
			Url = "http://127.0.0.1:" + start.EnvironmentVariables["PORT"] + "/Default.aspx";
			serve = Process.Start(start);
			for (DateTime end = DateTime.Now.AddMinutes(3); ; Thread.Sleep(1000)) {
				try {
					Get(Url);
					return;
				} catch (WebException) {
					if (DateTime.Now > end || serve.HasExited) {
						Dispose();
						throw;
					}
				}
			}
		}

		public string Get(string url) {
			using (WebClient client = new WebClient())
				return client.DownloadString(url);
		}

		public string Post(string url, string json) {
			using (WebClient client = new WebClient()) {
				client.Headers[HttpRequestHeader.ContentType] = "application/json; charset=utf-8";
				return client.UploadString(url, json);
			}
		}

		public string PostBack(string page, NameValueCollection form) {
			form["__VIEWSTATE"] = Regex.Match(page, "id=\"__VIEWSTATE\" value=\"([^\"]*)\"").Groups[1].Value;
			using (WebClient client = new WebClient())
				return Encoding.UTF8.GetString(client.UploadValues(Url, form));
		}

		public void Dispose() {
			if (!serve.HasExited) {
				Process.Start("kill", "-TERM " + serve.Id).WaitForExit();
				serve.WaitForExit(30000);
			}
		}

		static int FreePort() {
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}
	}

	public class ExampleSiteTests : IClassFixture<ExampleSite> {
		readonly ExampleSite site;

		public ExampleSiteTests(ExampleSite site) {
			this.site = site;
		}

		/// <summary>The encrypted SQL that the page sends for the behaviour on the given list.</summary>
		static string SqlOf(string page, string listId, string property = "SqlStmt") {
			return Regex.Match(page, "\\$create\\(([^;]*)\"" + property + "\":\"([^\"]*)\"[^;]*\\$get\\(\"" + listId + "\"\\)").Groups[2].Value;
		}

		[Fact]
		public void PageCreatesTheCascadingBehavioursAndServesTheirScript() {
			string page = site.Get(site.Url);
			Assert.Contains("$create(DORLERO.Web.UI.Controls.CascadingDropDownBehavior, {\"Category\":\"City\",\"ClientStateFieldID\":\"CityCascade_ClientState\"", page);
			Assert.Contains("\"ParentCategory\":\"Country\",\"ParentControlID\":\"Country\"", page);
			Assert.NotEqual("", SqlOf(page, "City"));
			Assert.DoesNotContain("FROM City", page);
			Assert.Contains("Page types: <span id=\"PageTypes\">L,V,U,D,A,S,R</span>", page);
			Assert.Contains(Regex.Matches(page, "src=\"(/ScriptResource.axd[^\"]*)\"").Cast<Match>(),
				script => site.Get(site.Url.Replace("/Default.aspx", WebUtility.HtmlDecode(script.Groups[1].Value)))
					.Contains("CascadingDropDownBehavior.registerClass('DORLERO.Web.UI.Controls.CascadingDropDownBehavior', Sys.UI.Behavior)"));
		}

		[Theory]
		[InlineData("FR", "[{\"name\":\"Lyon\",\"value\":\"2\",\"isDefaultValue\":false},{\"name\":\"Paris\",\"value\":\"1\",\"isDefaultValue\":false}]")]
		[InlineData("XX", "[]")]
		public void PageMethodAnswersTheCitiesOfACountry(string country, string cities) {
			string sql = SqlOf(site.Get(site.Url), "City");
			Assert.Equal("{\"d\":" + cities + "}", site.Post(site.Url + "/GetItems",
				"{\"knownCategoryValues\":\"Country:" + country + ";\",\"category\":\"City\",\"sqlCommand\":\"" + sql + "\",\"displayFieldNames\":\"Name\"}"));
		}

		[Fact]
		public void PostbackShowsThePostedCity() {
			string page = site.PostBack(site.Get(site.Url), new NameValueCollection {
				{ "CountryCascade_ClientState", "FR:::France" }, { "CityCascade_ClientState", "1:::Paris" },
				{ "Country", "FR" }, { "City", "1" }, { "Submit", "Submit" } });
			Assert.Contains("Posted: France (FR), Paris (1)", page);
			Assert.Contains("id=\"CityCascade_ClientState\" value=\"1:::Paris\"", page);
		}
	}
}
