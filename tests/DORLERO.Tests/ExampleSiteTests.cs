/*
 * Runs the example web site as its own process and drives it over HTTP. ExampleSite is an xUnit
 * class fixture, so every test in ExampleSiteTests shares one running site: the constructor
 * deletes the site's database file, starts examples/serve on two free ports and polls until the
 * page answers, and Dispose stops it. The tests read the behaviours and the encrypted SQL from the
 * rendered page, send that SQL back to the page methods as JSON, and post forms back with the
 * page's view state.
 */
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
	/// The example site, started with examples/serve as the README says on a database made anew from
	/// its seed, and stopped after the tests.
	/// </summary>
	public class ExampleSite : IDisposable {
		public readonly string Url;
		readonly Process serve;

		public ExampleSite() {
			// BaseDirectory is the test build output; five levels up is taken as the root that
			// holds examples/.
			string root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../.."));
			// Removing the database file keeps rows added by earlier runs, such as a posted city,
			// out of these tests; a missing file is not an error.
			File.Delete(Path.Combine(root, "examples/Site/App_Data/example.db"));
			ProcessStartInfo start = new ProcessStartInfo("bash", Path.Combine(root, "examples/serve")) { UseShellExecute = false };
			start.EnvironmentVariables["PORT"] = FreePort().ToString();
			start.EnvironmentVariables["FASTCGI_PORT"] = FreePort().ToString();
			Url = "http://127.0.0.1:" + start.EnvironmentVariables["PORT"] + "/Default.aspx";
			serve = Process.Start(start);
			// Polls once a second for up to three minutes. A WebException means the site does not
			// answer yet; only a timeout or an exited script stops the process and rethrows, so
			// the fixture fails instead of hanging.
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

		/// <summary>The page's view state field, as the browser posts it back.</summary>
		public static string ViewStateOf(string page) {
			// Gives the value of the first __VIEWSTATE input as rendered; without one the result
			// is empty.
			return Regex.Match(page, "id=\"__VIEWSTATE\" value=\"([^\"]*)\"").Groups[1].Value;
		}

		public string PostBack(string page, NameValueCollection form) {
			// Carrying over the previous page's view state makes this a postback of that page; the
			// form always goes to Url.
			form["__VIEWSTATE"] = ViewStateOf(page);
			using (WebClient client = new WebClient())
				return Encoding.UTF8.GetString(client.UploadValues(Url, form));
		}

		public void Dispose() {
			if (!serve.HasExited) {
				// SIGTERM asks the serve script to stop; the fixture then waits up to 30 seconds
				// for it.
				Process.Start("kill", "-TERM " + serve.Id).WaitForExit();
				serve.WaitForExit(30000);
			}
		}

		static int FreePort() {
			// Port 0 lets the system pick a free loopback port, which is released again before the
			// site binds it.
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
			// Finds the $create call that sets the property and targets $get of the given ID, with
			// no semicolon between them, and returns the property's value; the result is empty
			// when nothing matches.
			return Regex.Match(page, "\\$create\\(([^;]*)\"" + property + "\":\"([^\"]*)\"[^;]*\\$get\\(\"" + listId + "\"\\)").Groups[2].Value;
		}

		/// <summary>What the cascading page method answers for the cities of a country, with the SQL the page sends.</summary>
		string CitiesOf(string country) {
			// Sends what the cascading list would send for a country, with the encrypted SQL taken
			// from a freshly fetched page.
			return site.Post(site.Url + "/GetItems", "{\"knownCategoryValues\":\"Country:" + country + ";\",\"category\":\"City\",\"sqlCommand\":\""
				+ SqlOf(site.Get(site.Url), "City") + "\",\"displayFieldNames\":\"Name\"}");
		}

		[Fact]
		public void PageCreatesTheBehavioursAndServesTheirScripts() {
			string page = site.Get(site.Url);
			Assert.Contains("$create(DORLERO.Web.UI.Controls.CascadingDropDownBehavior, {\"Category\":\"City\",\"ClientStateFieldID\":\"CityCascade_ClientState\"", page);
			Assert.Contains("\"ParentCategory\":\"Country\",\"ParentControlID\":\"Country\"", page);
			Assert.Contains("$create(DORLERO.Web.UI.Controls.AutoSuggestBehavior, {\"CompletionInterval\":300,\"CompletionSetCount\":10,\"EnableCaching\":true,\"MinimumPrefixLength\":2", page);
			Assert.Contains("$create(DORLERO.Web.UI.Controls.AddExtraOptionBehavior, {\"AddButtonControlID\":\"AddCityButton\",\"AddLinkControlID\":\"AddCityLink\",\"AddOptionID\":\"AddCity\",\"CancelButtonControlID\":\"CancelCityButton\",\"ClientStateFieldID\":\"CitiesAdd_ClientState\"", page);
			Assert.NotEqual("", SqlOf(page, "City"));
			Assert.NotEqual("", SqlOf(page, "Product", "SqlCommand"));
			// The SQL must reach the page only encrypted, and the encryption key must not appear
			// in the decoded view state.
			Assert.DoesNotContain("FROM City", page);
			Assert.DoesNotContain("FROM Product", page);
			Assert.DoesNotContain("example key", Encoding.UTF8.GetString(Convert.FromBase64String(ExampleSite.ViewStateOf(page))));
			Assert.Contains("Page types: <span id=\"PageTypes\">L,V,U,D,A,S,R</span>", page);
			// Fetches each ScriptResource.axd script the page links and checks that one of them
			// registers each behaviour class.
			string[] scripts = Regex.Matches(page, "src=\"(/ScriptResource.axd[^\"]*)\"").Cast<Match>()
				.Select(script => site.Get(site.Url.Replace("/Default.aspx", WebUtility.HtmlDecode(script.Groups[1].Value)))).ToArray();
			foreach (string behavior in new[] { "CascadingDropDownBehavior", "AutoSuggestBehavior", "AddExtraOptionBehavior" })
				Assert.Contains(scripts, script => script.Contains(behavior + ".registerClass('DORLERO.Web.UI.Controls." + behavior + "', Sys.UI.Behavior)"));
		}

		[Theory]
		[InlineData("FR", "[{\"name\":\"Lyon\",\"value\":\"2\",\"isDefaultValue\":false},{\"name\":\"Paris\",\"value\":\"1\",\"isDefaultValue\":false}]")]
		[InlineData("XX", "[]")]
		public void PageMethodAnswersTheCitiesOfACountry(string country, string cities) {
			Assert.Equal("{\"d\":" + cities + "}", CitiesOf(country));
		}

		[Theory]
		[InlineData("Ap", "[\"Apple juice\",\"Apple pie\",\"Apricot jam\"]")]
		[InlineData("Zz", "[]")]
		public void PageMethodSuggestsTheProductsThatStartWithThePrefix(string prefix, string products) {
			string sql = SqlOf(site.Get(site.Url), "Product", "SqlCommand");
			Assert.Equal("{\"d\":" + products + "}", site.Post(site.Url + "/GetProducts",
				"{\"prefixText\":\"" + prefix + "\",\"count\":10,\"sqlCommand\":\"" + sql + "\"}"));
		}

		[Fact]
		public void AddedCityIsListedAndAnEmptyNameIsRefused() {
			string add = "{\"lookupTableName\":\"City\",\"linkFieldName\":\"\",\"displayFieldName\":\"Name\",\"displayField2Name\":\"\","
				+ "\"parentFieldName\":\"CountryID\",\"linkFieldQuote\":\"\",\"displayFieldQuote\":\"'\",\"displayField2Quote\":\"\",\"parentFieldQuote\":\"'\","
				+ "\"linkFieldValue\":\"\",\"displayFieldValue\":\"NAME\",\"displayField2Value\":\"\",\"parentFieldValue\":\"ES\"}";
			string added = site.Post(site.Url + "/AddOption", add.Replace("NAME", "Bilbao"));
			// The new city's value is not known in advance, so it is read from the answer and then
			// looked for in the country's list.
			string value = Regex.Match(added, "\"name\":\"Bilbao\",\"value\":\"(\\d+)\"").Groups[1].Value;
			Assert.NotEqual("", value);
			Assert.Contains("{\"name\":\"Bilbao\",\"value\":\"" + value + "\"", CitiesOf("ES"));
			// An empty name makes the page method fail, which WebClient reports as a WebException.
			Assert.Throws<WebException>(() => site.Post(site.Url + "/AddOption", add.Replace("NAME", "")));
		}

		[Fact]
		public void PostbackShowsWhatWasPostedAndKeepsTheAddedCity() {
			// The cascading lists' client state holds value:::text, which is where the page gets
			// France and Paris; the added-option client state 9 comes back as a selected option 9.
			string page = site.PostBack(site.Get(site.Url), new NameValueCollection {
				{ "CountryCascade_ClientState", "FR:::France" }, { "CityCascade_ClientState", "1:::Paris" },
				{ "Country", "FR" }, { "City", "1" }, { "Product", "Apple pie" }, { "CitiesAdd_ClientState", "9" }, { "Submit", "Submit" } });
			Assert.Contains("Posted: France (FR), Paris (1), product Apple pie, city list 9", page);
			Assert.Contains("id=\"CityCascade_ClientState\" value=\"1:::Paris\"", page);
			Assert.Contains("<option selected=\"selected\" value=\"9\">9</option>", page);
			// The second postback builds on the first answer's view state; an impossible date
			// shows Not a date and no summary.
			page = site.PostBack(page, new NameValueCollection { { "When", "2020/13/45" }, { "Submit", "Submit" } });
			Assert.Contains("Not a date", page);
			Assert.DoesNotContain("Posted:", page);
		}
	}
}
