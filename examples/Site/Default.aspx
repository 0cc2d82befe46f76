<%@ Page Language="C#" %>
<%@ Import Namespace="System.Collections.Generic" %>
<%@ Import Namespace="System.Collections.Specialized" %>
<%@ Import Namespace="System.IO" %>
<%@ Import Namespace="System.Linq" %>
<%@ Import Namespace="System.Web.Services" %>
<%@ Import Namespace="Mono.Data.Sqlite" %>
<%@ Import Namespace="DORLERO.Data" %>
<%@ Import Namespace="DORLERO.Web.UI.Controls" %>
<!DOCTYPE html>
<script runat="server">
	// The page methods stand for the site's own services: each decrypts the SQL its extender sent
	// and runs it, with the values as parameters, on the example's SQLite database.
	const string Key = "example key";
	static readonly object SeedLock = new object();

	static SqliteConnection OpenDatabase() {
		lock (SeedLock) {
			bool seed = !File.Exists(HttpContext.Current.Server.MapPath("~/App_Data/example.db"));
			SqliteConnection connection = new SqliteConnection(Core.ResolvePath("Data Source=~/App_Data/example.db"));
			connection.Open();
			if (seed)
				using (SqliteCommand command = new SqliteCommand(File.ReadAllText(HttpContext.Current.Server.MapPath("~/App_Data/seed.sql")), connection))
					command.ExecuteNonQuery();
			return connection;
		}
	}

	[WebMethod]
	public static CascadingDropDownNameValue[] GetItems(string knownCategoryValues, string category, string sqlCommand, string displayFieldNames) {
		StringDictionary known = CascadingDropDown.ParseKnownCategoryValuesString(knownCategoryValues);
		List<CascadingDropDownNameValue> items = new List<CascadingDropDownNameValue>();
		using (SqliteConnection connection = OpenDatabase())
		using (SqliteCommand command = new SqliteCommand(CascadingDropDown.DecryptSqlCommand(sqlCommand, Key), connection)) {
			foreach (string name in known.Keys)
				command.Parameters.AddWithValue("@" + name, known[name]);
			using (SqliteDataReader reader = command.ExecuteReader())
				while (reader.Read())
					items.Add(new CascadingDropDownNameValue(string.Join(", ", displayFieldNames.Split(',').Select(field => reader[field.Trim()])), reader[0].ToString()));
		}
		return items.ToArray();
	}

	protected void Page_Init(object sender, EventArgs e) {
		CountryCascade.EncryptKey = CityCascade.EncryptKey = Key;
	}

	protected void Submit_Click(object sender, EventArgs e) {
		Posted.Text = "Posted: " + Country.SelectedItem.Text + " (" + Country.SelectedValue + "), " + City.SelectedItem.Text + " (" + City.SelectedValue + ")";
	}
</script>
<html>
<head runat="server"><title>DORLERO example</title></head>
<body>
<form id="Form" runat="server">
	<asp:ScriptManager ID="Scripts" runat="server" EnablePageMethods="true" />
	<p><dorlero:ImageHyperLink ID="Home" runat="server" NavigateUrl="~/Default.aspx" ImageUrl="~/logo.svg" AlternateText="Home" />
		Page types: <asp:Label ID="PageTypes" runat="server" Text='<%$ EWCode: string.Join(",", Core.PageTypeAbbr) %>' /></p>
	<p>Country <asp:DropDownList ID="Country" runat="server" />
		City <asp:DropDownList ID="City" runat="server" /></p>
	<dorlero:CascadingDropDown ID="CountryCascade" runat="server" TargetControlID="Country" Category="Country"
		PromptText="(country)" LoadingText="Loading..." ServicePath="Default.aspx" ServiceMethod="GetItems"
		SqlCommand="SELECT ID, Name FROM Country ORDER BY Name" DisplayFieldNames="Name" />
	<dorlero:CascadingDropDown ID="CityCascade" runat="server" TargetControlID="City" ParentControlID="Country"
		ParentCategory="Country" Category="City" PromptText="(city)" LoadingText="Loading..." ServicePath="Default.aspx"
		ServiceMethod="GetItems" SqlCommand="SELECT ID, Name FROM City WHERE CountryID = @country ORDER BY Name" DisplayFieldNames="Name" />
	<p>Date (yyyy/mm/dd) <asp:TextBox ID="When" runat="server" />
		<dorlero:DateValidator ID="WhenValidator" runat="server" ControlToValidate="When" ErrorMessage="Not a date" Display="Dynamic" /></p>
	<p>Email <asp:TextBox ID="Email" runat="server" />
		<dorlero:EmailValidator ID="EmailValidator" runat="server" ControlToValidate="Email" ErrorMessage="Not an email address" Display="Dynamic" /></p>
	<p>Amount <asp:TextBox ID="Amount" runat="server" />
		<dorlero:NumberValidator ID="AmountValidator" runat="server" ControlToValidate="Amount" ErrorMessage="Not a number" Display="Dynamic" /></p>
	<p><asp:Button ID="Submit" runat="server" Text="Submit" OnClick="Submit_Click" />
		<asp:Label ID="Posted" runat="server" /></p>
</form>
</body>
</html>
