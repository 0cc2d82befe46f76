// Stand-in for the AjaxControlToolkit package, which no package registry here serves:
// only what the DORLERO extenders use, written from their calls.
namespace AjaxControlToolkit {
	using System;
	using System.Collections.Generic;
	using System.Reflection;
	using System.Web.UI;

	/// <summary>
	/// An extender whose properties live in ViewState and go to its client behaviour through $create,
	/// with an optional hidden field that carries its client state across postbacks.
	/// </summary>
	public abstract class ExtenderControlBase : ExtenderControl {
		public event EventHandler ClientStateValuesLoaded;

		public bool EnableClientState { get; set; }

		public string ClientState { get; set; }

		public Control TargetControl {
			get { return FindControlHelper(TargetControlID); }
		}

		protected string ClientStateFieldID {
			get { return ClientID + "_ClientState"; }
		}

		protected T GetPropertyValue<T>(string propertyName, T nullValue) {
			object value = ViewState[propertyName];
			return value == null ? nullValue : (T)value;
		}

		protected void SetPropertyValue<T>(string propertyName, T value) {
			ViewState[propertyName] = value;
		}

		/// <summary>
		/// This stub looks only in the extender's naming container, while the toolkit's
		/// FindControlHelper also searches the containers above it and raises ResolveControlID.
		/// </summary>
		protected Control FindControlHelper(string id) {
			return NamingContainer.FindControl(id);
		}

		protected override void OnLoad(EventArgs e) {
			base.OnLoad(e);
			if (EnableClientState && Page.IsPostBack) {
				string posted = Page.Request.Form[ClientStateFieldID];
				if (posted != null) {
					ClientState = posted;
					if (ClientStateValuesLoaded != null)
						ClientStateValuesLoaded(this, EventArgs.Empty);
				}
			}
		}

		protected override void OnPreRender(EventArgs e) {
			base.OnPreRender(e);
			if (EnableClientState)
				ScriptManager.RegisterHiddenField(this, ClientStateFieldID, ClientState);
		}

		protected override IEnumerable<ScriptDescriptor> GetScriptDescriptors(Control targetControl) {
			ScriptBehaviorDescriptor descriptor = new ScriptBehaviorDescriptor(ScriptResource.ComponentType, targetControl.ClientID);
			foreach (PropertyInfo property in GetType().GetProperties()) {
				if (!Attribute.IsDefined(property, typeof(ExtenderControlPropertyAttribute)))
					continue;
				object value = property.GetValue(this, null);
				if (Attribute.IsDefined(property, typeof(IDReferencePropertyAttribute)) && !string.IsNullOrEmpty((string)value)) {
					Control control = FindControlHelper((string)value);
					if (control != null)
						value = control.ClientID;
				}
				ClientPropertyNameAttribute clientName = (ClientPropertyNameAttribute)Attribute.GetCustomAttribute(property, typeof(ClientPropertyNameAttribute));
				descriptor.AddProperty(clientName != null ? clientName.PropertyName : property.Name, value);
			}
			if (EnableClientState)
				descriptor.AddProperty("ClientStateFieldID", ClientStateFieldID);
			yield return descriptor;
		}

		/// <summary>
		/// Only the extender's own script is referenced here; the toolkit also adds the scripts
		/// that its RequiredScript attributes name.
		/// </summary>
		protected override IEnumerable<ScriptReference> GetScriptReferences() {
			yield return new ScriptReference(ScriptResource.ResourcePath, GetType().Assembly.FullName);
		}

		private ClientScriptResourceAttribute ScriptResource {
			get { return (ClientScriptResourceAttribute)Attribute.GetCustomAttribute(GetType(), typeof(ClientScriptResourceAttribute)); }
		}
	}
}
