<%@ Page Language="C#" %>
<%@ Import Namespace="System.Collections.Generic" %>
<%@ Import Namespace="System.Collections.Specialized" %>
<%@ Import Namespace="System.IO" %>
<%@ Import Namespace="System.Linq" %>
<%@ Import Namespace="System.Web.Services" %>
<%@ Import Namespace="Mono.Data.Sqlite" %>
<%@ Import Namespace="DORLERO.Core.Data" %>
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

	[WebMethod]
	public static string[] GetProducts(string prefixText, int count, string sqlCommand) {
		List<string> products = new List<string>();
		using (SqliteConnection connection = OpenDatabase())
		using (SqliteCommand command = new SqliteCommand(AutoSuggestExtender.DecryptSqlCommand(sqlCommand, Key), connection)) {
			command.Parameters.AddWithValue("@prefix", prefixText + "%");
			command.Parameters.AddWithValue("@count", count);
			using (SqliteDataReader reader = command.ExecuteReader())
				while (reader.Read())
					products.Add(reader.GetString(0));
		}
		return products.ToArray();
	}

	// Inserts the new option into the lookup table with an INSERT that SqlBuilder builds (the
	// quotes are not needed, since the values go as parameters) and answers its value and text.
	[WebMethod]
	public static CascadingDropDownNameValue AddOption(string lookupTableName, string linkFieldName, string displayFieldName,
		string displayField2Name, string parentFieldName, string linkFieldQuote, string displayFieldQuote, string displayField2Quote,
		string parentFieldQuote, string linkFieldValue, string displayFieldValue, string displayField2Value, string parentFieldValue) {
		if (string.IsNullOrEmpty(displayFieldValue))
			throw new ArgumentException("The new option has no text.");
		string[] names = { linkFieldName, displayFieldName, displayField2Name, parentFieldName };
		string[] values = { linkFieldValue, displayFieldValue, displayField2Value, parentFieldValue };
		DORLERO.Data.Table table = new DORLERO.Data.Table { TableName = lookupTableName };
		using (SqliteConnection connection = OpenDatabase())
		using (SqliteCommand command = connection.CreateCommand()) {
			for (int i = 0; i < names.Length; i++)
				if (!string.IsNullOrEmpty(names[i])) {
					table.Add(names[i]);
					table.Fields(table.Count).FieldName = table.Fields(table.Count).ParameterName = names[i];
					command.Parameters.AddWithValue("@" + names[i], values[i]);
				}
			command.CommandText = new SqlBuilder(DbmsType.SqlClient, "[", "]").GetSqlCommand(table, SqlType.Insert, false, "", "");
			command.ExecuteNonQuery();
			if (!string.IsNullOrEmpty(linkFieldName))
				return new CascadingDropDownNameValue(displayFieldValue, linkFieldValue);
			command.CommandText = "SELECT last_insert_rowid()";
			return new CascadingDropDownNameValue(displayFieldValue, command.ExecuteScalar().ToString());
		}
	}

	protected void Page_Init(object sender, EventArgs e) {
		CountryCascade.EncryptKey = CityCascade.EncryptKey = ProductSuggest.EncryptKey = Key;
	}

	protected void Page_Load(object sender, EventArgs e) {
		if (!IsPostBack)
			using (SqliteConnection connection = OpenDatabase())
			using (SqliteCommand command = new SqliteCommand("SELECT ID, Name FROM City ORDER BY Name", connection))
			using (SqliteDataReader reader = command.ExecuteReader())
				while (reader.Read())
					Cities.Items.Add(new ListItem(reader.GetString(1), reader[0].ToString()));
	}

	protected void Submit_Click(object sender, EventArgs e) {
		Posted.Text = !IsValid ? "" : "Posted: " + Country.SelectedItem.Text + " (" + Country.SelectedValue + "), " + City.SelectedItem.Text + " (" + City.SelectedValue + ")"
			+ ", product " + Product.Text + ", city list " + Cities.SelectedValue;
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
	<p>Product <asp:TextBox ID="Product" runat="server" autocomplete="off" /></p>
	<dorlero:AutoSuggestExtender ID="ProductSuggest" runat="server" TargetControlID="Product" MinimumPrefixLength="2"
		CompletionInterval="300" ServicePath="Default.aspx" ServiceMethod="GetProducts"
		SqlCommand="SELECT Name FROM Product WHERE Name LIKE @prefix ORDER BY Name LIMIT @count" />
	<p>City list <asp:DropDownList ID="Cities" runat="server" />
		<asp:HyperLink ID="AddCityLink" runat="server" NavigateUrl="#" Text="Add a city" /></p>
	<div id="AddCity">New city in the chosen country <asp:TextBox ID="NewCity" runat="server" />
		<asp:Button ID="AddCityButton" runat="server" Text="Add" CausesValidation="false" />
		<asp:Button ID="CancelCityButton" runat="server" Text="Cancel" CausesValidation="false" /></div>
	<dorlero:AddExtraOptionExtender ID="CitiesAdd" runat="server" TargetControlID="Cities" AddOptionID="AddCity"
		AddLinkControlID="AddCityLink" AddButtonControlID="AddCityButton" CancelButtonControlID="CancelCityButton"
		DisplayFieldControlID="NewCity" ParentDropDownListControlID="Country" LookupTableName="City" DisplayFieldName="Name"
		DisplayFieldQuote="'" ParentFieldName="CountryID" ParentFieldQuote="'" DisplayFieldErrorMessage="Type the city's name."
		ParentFieldErrorMessage="Pick a country first." ServicePath="Default.aspx" ServiceMethod="AddOption" />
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
