/*
 * Serializable name/value pair with a default-option flag; QuerySimpleCascadingDropDownDocument
 * builds one per matched node and leaves the flag false.
 */
using System;

namespace DORLERO.Web.UI.Controls {
	[Serializable]
	public class CascadingDropDownNameValue {
		public string name;
		public string value;
		public bool isDefaultValue;

		public CascadingDropDownNameValue() {
		}

		public CascadingDropDownNameValue(string name, string value) {
			this.name = name;
			this.value = value;
		}

		public CascadingDropDownNameValue(string name, string value, bool defaultValue) {
			this.name = name;
			this.value = value;
			this.isDefaultValue = defaultValue;
		}
	}
}
