/*
 * Server side of an AJAX Control Toolkit extender that binds the embedded
 * CascadingDropDownBehavior.js script to a DropDownList, with static helpers for the service that
 * feeds it. Settings live in the toolkit property bag and go to the client. SqlCommand is sent
 * under the client name SqlStmt and is DES-encrypted with EncryptKey during pre-render, and a
 * view-state flag keeps that to once. The chosen item comes back as client state in value:::text
 * form and is rebuilt as the list's only item. The static helpers turn a category:value string
 * into a dictionary and match it against an XML document to give name/value pairs.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;

using AjaxControlToolkit;
using AjaxControlToolkit.Design;
using DORLERO.Core;
using DORLERO.Core.Security.Cryptography;
using System.Collections.Generic;
using System.Xml;
using System.Globalization;

[assembly: WebResource("DORLERO.Web.UI.Controls.CascadingDropDown.CascadingDropDownBehavior.js", "text/javascript")]

namespace DORLERO.Web.UI.Controls {
	[Designer(typeof(CascadingDropDownDesigner))]
	[RequiredScript(typeof(CommonToolkitScripts))]
	[ClientScriptResource("DORLERO.Web.UI.Controls.CascadingDropDownBehavior", "DORLERO.Web.UI.Controls.CascadingDropDown.CascadingDropDownBehavior.js")]
	[TargetControlType(typeof(DropDownList))]
	public class CascadingDropDown : ExtenderControlBase {

		public CascadingDropDown() {
			ClientStateValuesLoaded += new EventHandler(CascadingDropDown_ClientStateValuesLoaded);

			EnableClientState = true;
		}

		/// <summary>
		/// Property-bag keys, except strIsEncrypted, which keys the control's own ViewState entry.
		/// </summary>
		const string strParentControlID = "ParentControlID";
		const string strCategory = "Category";
		const string strPromptText = "PromptText";
		const string strLoadingText = "LoadingText";
		const string strServicePath = "ServicePath";
		const string strServiceMethod = "ServiceMethod";
		const string strSqlCommand = "SqlCommand";
		const string strParentCategory = "ParentCategory";
		const string strIsEncrypted = "IsEncrypted";
		const string strDisplayFieldNames = "DisplayFieldNames";
		const string strEnabledDropDown = "EnabledDropDown";

		[IDReferenceProperty(typeof(DropDownList))]	
		[ExtenderControlProperty]
		[DefaultValue("")]
		public string ParentControlID {
			get { return GetPropertyValue<string>(strParentControlID, string.Empty); }
			set { SetPropertyValue<string>(strParentControlID, value); }
		}

		[ExtenderControlProperty]
		[DefaultValue("")]
		[RequiredProperty]
		public string Category {
			get { return GetPropertyValue<string>(strCategory, string.Empty); }
			set { SetPropertyValue<string>(strCategory, value); }
		}

		[ExtenderControlProperty]
		[DefaultValue("")]
		public string PromptText {
			get { return GetPropertyValue<string>(strPromptText, string.Empty); }
			set { SetPropertyValue<string>(strPromptText, value); }
		}

		[ExtenderControlProperty]
		[DefaultValue("")]
		public string LoadingText {
			get { return GetPropertyValue<string>(strLoadingText, string.Empty); }
			set { SetPropertyValue<string>(strLoadingText, value); }
		}

		[ExtenderControlProperty]
		[DefaultValue("")]
		public string SelectedValue {
			get { return ClientState ?? ""; }
			set { ClientState = value; }
		}

		[UrlProperty]
		[ExtenderControlProperty]
		[TypeConverter(typeof(ServicePathConverter))]
		public string ServicePath {
			get { return GetPropertyValue<string>(strServicePath, string.Empty); }
			set { SetPropertyValue<string>(strServicePath, value); }
		}

		[ExtenderControlProperty]
		[DefaultValue("")]
		[RequiredProperty]
		public string ServiceMethod {
			get { return GetPropertyValue<string>(strServiceMethod, string.Empty); }
			set { SetPropertyValue<string>(strServiceMethod, value); }
		}

		/// <summary>
		/// Required; the client reads it as SqlStmt, and by render time it holds the DES-encrypted
		/// text instead of the value that was assigned.
		/// </summary>
		[ExtenderControlProperty]
		[ClientPropertyName("SqlStmt")]
		[RequiredProperty]
		[DefaultValue("")]
		public string SqlCommand {
			get { return GetPropertyValue<string>(strSqlCommand, string.Empty); }
			set { SetPropertyValue<string>(strSqlCommand, value); }
		}

		[ExtenderControlProperty]
		[DefaultValue("")]
		public string ParentCategory {
			get { return GetPropertyValue<string>(strParentCategory, string.Empty); }
			set { SetPropertyValue<string>(strParentCategory, value); }
		}

		[ExtenderControlProperty]
		[DefaultValue("")]
		[RequiredProperty]
		public string DisplayFieldNames {
			get { return GetPropertyValue<string>(strDisplayFieldNames, string.Empty); }
			set { SetPropertyValue<string>(strDisplayFieldNames, value); }
		}

		/// <summary>
		/// The only non-string setting; it reads as true when unset.
		/// </summary>
		[ExtenderControlProperty]
		[DefaultValue(true)]
		public bool EnabledDropDown {
			get { return GetPropertyValue<bool>(strEnabledDropDown, true); }
			set { SetPropertyValue<bool>(strEnabledDropDown, value); }
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public bool IsEncrypted {
			// An absent entry reads as false, so the first pre-render encrypts; the stored true
			// stops later requests from encrypting again a value already encrypted and carried
			// over in view state.
			get { return ViewState[strIsEncrypted] != null && (bool)ViewState[strIsEncrypted]; }
			set { ViewState[strIsEncrypted] = value; }
		}		

		void CascadingDropDown_ClientStateValuesLoaded(object sender, EventArgs e) {
			DropDownList list = (DropDownList)TargetControl;

			// Unlike the AddExtraOption handler, the list is cleared even when the state is empty.
			list.Items.Clear();
			string Separator = ":::";
			string cs = ClientState;
			// The ?? keeps a null state from throwing here; such a state takes the no-separator
			// branch. Example: "3:::Red" finds the separator at 1, giving value "3" and text
			// "Red"; "Red" alone becomes an item whose text and value are both "Red".
			int idx = (cs ?? "").IndexOf(Separator);

			if (-1 == idx) {
				list.Items.Add(cs);
			} else {
				string value = cs.Substring(0, idx);
				string text = cs.Substring(idx + Separator.Length);
				list.Items.Add(new ListItem(text, value));
			}
		}

		protected override void OnPreRender(EventArgs e) {
			DropDownList list = (DropDownList)TargetControl;
			// The blank item is appended at the end, so SelectedIndex 0 below still picks the item
			// restored from client state when there is one.
			list.Items.Add("");
			
			// Encryption needs EncryptKey to be set by this point in the request.
			if(!IsEncrypted){
			    SqlCommand = EncryptSqlCommand(SqlCommand, EncryptKey);
			    IsEncrypted = true; //save to viewstate
			}

			base.OnPreRender(e);
			list.SelectedIndex = 0;
		}

		/// <summary>
		/// A plain field, not kept in the property bag or view state, so EncryptKey has to be
		/// assigned again on every request before pre-render.
		/// </summary>
		protected string strEncryptKey = string.Empty;

		///<summary>strEncryptKey.</summary>
		public string EncryptKey {
			get {
				return strEncryptKey;
			}
			set {
				strEncryptKey = value;
			}
		}
		
		/// <summary>
		/// Splits on ';' then ':'; a segment without exactly one colon is skipped, including the
		/// empty one after a trailing ';'. Example: "Make:Ford;Model:Focus;" gives make=Ford and
		/// model=Focus. Names are lowercased, and a name given twice makes StringDictionary.Add
		/// throw.
		/// </summary>
		public static StringDictionary ParseKnownCategoryValuesString(string knownCategoryValues) {
			if (knownCategoryValues == null) {
				throw new ArgumentNullException("knownCategoryValues");
			}
			StringDictionary dictionary = new StringDictionary();
			foreach (string knownCategoryValue in knownCategoryValues.Split(';')) {
				string[] categoryAndValue = knownCategoryValue.Split(':');
				if (2 == categoryAndValue.Length) {
					dictionary.Add(categoryAndValue[0].ToLowerInvariant(), categoryAndValue[1]);
				}
			}
			return dictionary;
		}
		
		public static CascadingDropDownNameValue[] QuerySimpleCascadingDropDownDocument(XmlDocument document, string[] documentHierarchy, StringDictionary knownCategoryValuesDictionary, string category) {
			if (document == null) {
				throw new ArgumentNullException("document");
			}
			if (documentHierarchy == null) {
				throw new ArgumentNullException("documentHierarchy");
			}
			if (knownCategoryValuesDictionary == null) {
				throw new ArgumentNullException("knownCategoryValuesDictionary");
			}
			if (category == null) {
				throw new ArgumentNullException("category");
			}
			// From the root element, one step is added per hierarchy level that has a known value,
			// matching a node whose value attribute equals it or one with no value attribute whose
			// name does. Example: root CarsService, levels {"make","model"}, make=Ford, category
			// "Model" gives /CarsService/make[(@name and @value='Ford') or (@name='Ford' and
			// not(@value))]/model.
			string xpath = "/" + document.DocumentElement.Name;
			foreach (string level in documentHierarchy) {
				if (knownCategoryValuesDictionary.ContainsKey(level)) {
					// The value goes in as an XPath string literal; one with a ' is joined with concat
					string value = knownCategoryValuesDictionary[level];
					value = value.Contains("'") ? "concat('" + value.Replace("'", "', \"'\", '") + "')" : "'" + value + "'";
					xpath = xpath + string.Format(CultureInfo.CurrentCulture, "/{0}[(@name and @value={1}) or (@name={1} and not(@value))]", level, value);
				}
			}
			xpath = xpath + "/" + category.ToLowerInvariant();
			List<CascadingDropDownNameValue> list = new List<CascadingDropDownNameValue>();
			foreach (XmlNode node in document.SelectNodes(xpath)) {
				// Each matched node must carry a name attribute; when the value attribute is
				// missing, the name is used as the value too.
				string name = node.Attributes.GetNamedItem("name").Value;
				XmlNode valueAttribute = node.Attributes.GetNamedItem("value");
				string value = (valueAttribute != null) ? valueAttribute.Value : name;
				list.Add(new CascadingDropDownNameValue(name, value));
			}
			return list.ToArray();
		}

		/// <summary>
		/// Protected, so only this class and subclasses encrypt, while the public DecryptSqlCommand
		/// recovers the text given the same key.
		/// </summary>
		protected static string EncryptSqlCommand(string sqlCommand, string key) {
			return DORLERO.Core.Security.Cryptography.DES.EncryptData(sqlCommand, key);
		}

		public static string DecryptSqlCommand(string encryptedCommand, string key) {
			return DORLERO.Core.Security.Cryptography.DES.DecryptData(encryptedCommand, key);
		}
	}

	/// <summary>
	/// Generic toolkit designer for CascadingDropDown, with nothing added.
	/// </summary>
	internal class CascadingDropDownDesigner : ExtenderControlBaseDesigner<CascadingDropDown> {
		public CascadingDropDownDesigner() {
		}
	}
}
