/*
 * Design-time designer for AutoSuggestExtender that adds nothing to the toolkit's generic
 * ExtenderControlBaseDesigner for that type.
 */
using System.Diagnostics.CodeAnalysis;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using AjaxControlToolkit;
using AjaxControlToolkit.Design;

namespace DORLERO.Web.UI.Controls {
	#region [ class AutoSuggestDesigner ]

	internal class AutoSuggestDesigner : ExtenderControlBaseDesigner<AutoSuggestExtender> {
		public AutoSuggestDesigner() {
		}
	} 
	#endregion
}
