/*
 * Server side of an AJAX Control Toolkit extender that attaches the client behaviour in the
 * embedded AddExtraOptionBehavior.js script to a DropDownList. Each setting is kept in the toolkit
 * property bag under a fixed string key. Because each is marked ExtenderControlProperty, the
 * script receives the IDs of the page controls it drives, the lookup table and field names, the
 * quote strings, the error messages and the web service path and method. The selected value comes
 * back through the extender's client state. When those values load on a postback, a handler
 * rebuilds the target list around that one value.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using AjaxControlToolkit;

using DORLERO.Web.UI;
using DORLERO.Web.UI.Controls;
using AjaxControlToolkit.Design;
using DORLERO.Core.Security.Cryptography;

[assembly: WebResource("DORLERO.Web.UI.Controls.AddExtraOption.AddExtraOptionBehavior.js", "text/javascript")]

namespace DORLERO.Web.UI.Controls {
	/// <summary>
	/// The target must be a DropDownList, which is what lets the client-state handler cast
	/// TargetControl without a check; the resource name here must match the WebResource
	/// registration above exactly, or the page cannot serve the script.
	/// </summary>
	[TargetControlType(typeof(DropDownList))]
	[RequiredScript(typeof(CommonToolkitScripts))]
	[ClientScriptResource("DORLERO.Web.UI.Controls.AddExtraOptionBehavior", "DORLERO.Web.UI.Controls.AddExtraOption.AddExtraOptionBehavior.js")]
	[Designer(typeof(AddExtraOptionDesigner))]
	public class AddExtraOptionExtender : ExtenderControlBase {
		/// <summary>
		/// The handler is subscribed before any state loads, so it runs as soon as the toolkit
		/// restores the client values on a postback; EnableClientState is what makes SelectedValue
		/// travel to and from the browser at all.
		/// </summary>
		public AddExtraOptionExtender() {
			ClientStateValuesLoaded += new EventHandler(AddExtraOptionExtender_ClientStateValuesLoaded);

			EnableClientState = true;
		}

		/// <summary>
		/// Property-bag keys; a getter and its setter must use the same key, because a getter
		/// reading a key nothing was stored under just returns its default.
		/// </summary>
		private const string strLinkFieldControlID = "LinkFieldControlID";
		private const string strDisplayFieldControlID = "DisplayFieldControlID";
		private const string strDisplayField2ControlID = "DisplayField2ControlID";
		private const string strParentDropDownListControlID = "ParentDropDownListControlID";
		private const string strAddOptionID = "AddOptionID";
		private const string strCancelButtonControlID = "CancelButtonControlID";
		private const string strAddLinkControlID = "AddLinkControlID";
		private const string strAddButtonControlID = "AddButtonControlID";

		/// <summary>
		/// Keys for the lookup settings: table name, the four field names, their quote strings and
		/// one error message per field.
		/// </summary>
		private const string strLookupTableName = "LookupTableName";
		private const string strLinkFieldName = "LinkFieldName";
		private const string strDisplayFieldName = "DisplayFieldName";
		private const string strDisplayField2Name = "DisplayField2Name";
		private const string strParentFieldName = "ParentFieldName";
		private const string strLinkFieldQuote = "LinkFieldQuote";
		private const string strDisplayFieldQuote = "DisplayFieldQuote";
		private const string strDisplayField2Quote = "DisplayField2Quote";
		private const string strParentFieldQuote = "ParentFieldQuote";
		private const string strLinkFieldMessage = "LinkFieldErrorMessage";
		private const string strDisplayFieldMessage = "DisplayFieldErrorMessage";
		private const string strDisplayField2Message = "DisplayField2ErrorMessage";
		private const string strParentFieldMessage = "ParentFieldErrorMessage";

		/// <summary>
		/// Keys for the web service location and the method name handed to the client script.
		/// </summary>
		private const string strServicePath = "ServicePath";
		private const string strServiceMethod = "ServiceMethod";

		/// <summary>
		/// The link field TextBox control ID
		/// </summary>
		[Description("The link field TextBox control ID")]
		[IDReferenceProperty(typeof(TextBox))]
		[DefaultValue("")]
		[ExtenderControlProperty]
		public string LinkFieldControlID {
			// Every property here reads and writes through the toolkit's GetPropertyValue and
			// SetPropertyValue, so an unset value reads back as string.Empty rather than null.
			get { return GetPropertyValue<string>(strLinkFieldControlID, string.Empty); }
			set { SetPropertyValue<string>(strLinkFieldControlID, value); }
		}
		/// <summary>
		/// The display field TextBox control ID
		/// </summary>
		[ExtenderControlProperty]
		[DefaultValue("")]
		[Description("The display field TextBox control ID")]
		[IDReferenceProperty(typeof(TextBox))]
		public string DisplayFieldControlID {
			get { return GetPropertyValue<string>(strDisplayFieldControlID, string.Empty); }
			set { SetPropertyValue<string>(strDisplayFieldControlID, value); }
		}
		/// <summary>
		/// The display field #2 TextBox control ID
		/// </summary>
		[ExtenderControlProperty]
		[DefaultValue("")]
		[Description("The display field #2 TextBox control ID")]
		[IDReferenceProperty(typeof(TextBox))]
		public string DisplayField2ControlID {
			get { return GetPropertyValue<string>(strDisplayField2ControlID, string.Empty); }
			set { SetPropertyValue<string>(strDisplayField2ControlID, value); }
		}

		/// <summary>
		/// The target parent id 
		/// </summary>
		[ExtenderControlProperty]
		[DefaultValue("")]
		[Description("The parent DropDownList control ID")]
		[IDReferenceProperty(typeof(DropDownList))]
		public string ParentDropDownListControlID {
			// Not marked RequiredProperty, so it may stay empty; when set it must name a
			// DropDownList.
			get {
				return GetPropertyValue<string>(strParentDropDownListControlID, string.Empty);
			}
			set {
				SetPropertyValue<string>(strParentDropDownListControlID, value);
			}
		}


		/// <summary>
		/// The target id to show/hide add option
		/// </summary>		
		[ExtenderControlProperty]
		[DefaultValue("")]
		[RequiredProperty]
		[Description("The target ID to show/hide add option")]
		public string AddOptionID {
			// Required, and unlike the control ID properties around it it has no
			// IDReferenceProperty, so the toolkit sends the value to the client exactly as written
			// instead of resolving it to a control's client ID.
			get {
				return GetPropertyValue<string>(strAddOptionID, string.Empty);
			}
			set {
				SetPropertyValue<string>(strAddOptionID, value);
			}
		}

		/// <summary>
		/// The cancel button control ID
		/// </summary>		
		[ExtenderControlProperty]
		[DefaultValue("")]
		[IDReferenceProperty(typeof(Control))]
		[RequiredProperty]
		[Description("The cancel button control ID")]
		public string CancelButtonControlID {
			// Typed as any Control, so any clickable control can serve; AddButtonControlID below
			// is declared the same way.
			get {
				return GetPropertyValue<string>(strCancelButtonControlID, string.Empty);
			}
			set {
				SetPropertyValue<string>(strCancelButtonControlID, value);
			}
		}
		/// <summary>
		/// The link id to show add option
		/// </summary>		
		[ExtenderControlProperty]
		[DefaultValue("")]
		[RequiredProperty]
		[IDReferenceProperty(typeof(HyperLink))]
		[Description("The link id to show add option")]
		public string AddLinkControlID {
			// Must resolve to a HyperLink control on the page.
			get {
				return GetPropertyValue<string>(strAddLinkControlID, string.Empty);
			}
			set {
				SetPropertyValue<string>(strAddLinkControlID, value);
			}
		}
		/// <summary>
		/// The add button control ID
		/// </summary>		
		[ExtenderControlProperty]
		[DefaultValue("")]
		[IDReferenceProperty(typeof(Control))]
		[Description("The add button control ID")]
		[RequiredProperty]
		public string AddButtonControlID {
			get {
				return GetPropertyValue<string>(strAddButtonControlID, string.Empty);
			}
			set {
				SetPropertyValue<string>(strAddButtonControlID, value);
			}
		}

		/// <summary>
		/// The lookup table name.
		/// </summary>
		[ExtenderControlProperty]
		[DefaultValue("")]
		[Description("The lookup table name.")]
		public string LookupTableName {
			// The table, field name and quote settings are passed to the client as they are;
			// nothing in this class reads them on the server.
			get { return GetPropertyValue<string>(strLookupTableName, string.Empty); }
			set { SetPropertyValue<string>(strLookupTableName, value); }
		}

		/// <summary>
		/// The link field name
		/// </summary>
		[ExtenderControlProperty]
		[DefaultValue("")]
		[Description("The link field name")]
		public string LinkFieldName {
			get { return GetPropertyValue<string>(strLinkFieldName, string.Empty); }
			set { SetPropertyValue<string>(strLinkFieldName, value); }
		}
		/// <summary>
		/// The display field name
		/// </summary>		
		[ExtenderControlProperty]
		[DefaultValue("")]
		[Description("The display field name")]
		public string DisplayFieldName {
			get { return GetPropertyValue<string>(strDisplayFieldName, string.Empty); }
			set { SetPropertyValue<string>(strDisplayFieldName, value); }
		}
		/// <summary>
		/// The display field #2 name
		/// </summary>		
		[ExtenderControlProperty]
		[DefaultValue("")]
		[Description("The display field #2 name")]
		public string DisplayField2Name {
			get { return GetPropertyValue<string>(strDisplayField2Name, string.Empty); }
			set { SetPropertyValue<string>(strDisplayField2Name, value); }
		}
		/// <summary>
		/// The parent field name
		/// </summary>		
		[ExtenderControlProperty]
		[DefaultValue("")]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		[Description("The parent field name")]
		public string ParentFieldName {
			// EditorBrowsable Advanced only hides it from default editor lists; it still goes to
			// the client like the other settings.
			get { return GetPropertyValue<string>(strParentFieldName, string.Empty); }
			set { SetPropertyValue<string>(strParentFieldName, value); }
		}
		/// <summary>
		/// Link Field Quote
		/// </summary>		
		[ExtenderControlProperty]
		[DefaultValue("")]
		[Description("Link Field Quote")]
		public string LinkFieldQuote {
			get { return GetPropertyValue<string>(strLinkFieldQuote, string.Empty); }
			set { SetPropertyValue<string>(strLinkFieldQuote, value); }
		}

		/// <summary>
		/// Display Field 2 Quote
		/// </summary>		
		[ExtenderControlProperty]
		[DefaultValue("")]
		[Description("Display Field 2 Quote")]
		public string DisplayField2Quote {
			// Declared ahead of DisplayFieldQuote, which has no effect because every value is
			// stored and sent by key.
			get { return GetPropertyValue<string>(strDisplayField2Quote, string.Empty); }
			set { SetPropertyValue<string>(strDisplayField2Quote, value); }
		}
		/// <summary>
		/// Display Field Quote
		/// </summary>		
		[ExtenderControlProperty]
		[DefaultValue("")]
		[Description("Display Field Quote")]
		public string DisplayFieldQuote {
			get { return GetPropertyValue<string>(strDisplayFieldQuote, string.Empty); }
			set { SetPropertyValue<string>(strDisplayFieldQuote, value); }
		}

		[ExtenderControlProperty]
		[DefaultValue("")]
		[Description("Parent Field Quote")]
		public string ParentFieldQuote {
			get { return GetPropertyValue<string>(strParentFieldQuote, string.Empty); }
			set { SetPropertyValue<string>(strParentFieldQuote, value); }
		}

		/// <summary>
		/// The link field error message
		/// </summary>
		[ExtenderControlProperty]
		[DefaultValue("")]
		[Description("The link field error message")]
		public string LinkFieldErrorMessage {
			get { return GetPropertyValue<string>(strLinkFieldMessage, string.Empty); }
			set { SetPropertyValue<string>(strLinkFieldMessage, value); }
		}
		/// <summary>
		/// The display field error message
		/// </summary>		
		[ExtenderControlProperty]
		[DefaultValue("")]
		[Description("The display field error message")]
		public string DisplayFieldErrorMessage {
			get { return GetPropertyValue<string>(strDisplayFieldMessage, string.Empty); }
			set { SetPropertyValue<string>(strDisplayFieldMessage, value); }
		}
		/// <summary>
		/// The display field #2 error message
		/// </summary>		
		[ExtenderControlProperty]
		[DefaultValue("")]
		[Description("The display field #2 error message")]
		public string DisplayField2ErrorMessage {
			get { return GetPropertyValue<string>(strDisplayField2Message, string.Empty); }
			set { SetPropertyValue<string>(strDisplayField2Message, value); }
		}
		/// <summary>
		/// The parent field error message
		/// </summary>		
		[ExtenderControlProperty]
		[DefaultValue("")]
		[Description("The parent field error message")]
		public string ParentFieldErrorMessage {
			get { return GetPropertyValue<string>(strParentFieldMessage, string.Empty); }
			set { SetPropertyValue<string>(strParentFieldMessage, value); }
		}
		/// <summary>
		/// UrlProperty marks it as a URL for design-time editing; RequiredProperty, here and on
		/// ServiceMethod, makes the toolkit's validation demand a value.
		/// </summary>
		[ExtenderControlProperty]
		[DefaultValue("")]
		[UrlProperty]
		[RequiredProperty]
		[Description("The web service location")]
		public string ServicePath {
			get {
				return GetPropertyValue<string>(strServicePath, string.Empty);
			}
			set {
				SetPropertyValue<string>(strServicePath, value);
			}
		}
		/// <summary>
		/// A populate WebMethod
		/// </summary>		
		[ExtenderControlProperty]
		[DefaultValue("")]
		[RequiredProperty]
		[Description("The web server method name")]
		public string ServiceMethod {
			get {
				return GetPropertyValue<string>(strServiceMethod, string.Empty);
			}
			set {
				SetPropertyValue<string>(strServiceMethod, value);
			}
		}

		/// <summary>
		/// Get or Set value of SelectedValue
		/// </summary>
		[ExtenderControlProperty]
		[DefaultValue("")]
		public string SelectedValue {
			// Backed by the client state string rather than the property bag; a null state reads
			// as "", and a set writes straight into what the browser receives.
			get { return ClientState ?? ""; }
			set { ClientState = value; }
		}

		/// <summary>
		/// A null or empty state leaves the list untouched; otherwise every item is removed and a
		/// single item added whose text and value are both the state string, e.g. a ClientState of
		/// "17" leaves one item "17", so server code reading the list after the postback sees the
		/// value chosen in the browser.
		/// </summary>
		private void AddExtraOptionExtender_ClientStateValuesLoaded(object sender, EventArgs e) {
			// The cast holds because TargetControlType restricts the target to DropDownList.
			DropDownList list = (DropDownList)TargetControl;
			if (!string.IsNullOrEmpty(ClientState)) {
				list.Items.Clear();
				list.Items.Add(ClientState);
			}
		}
	}
	
}
