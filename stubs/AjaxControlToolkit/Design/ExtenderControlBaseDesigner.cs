// Stand-in for the AjaxControlToolkit package, which no package registry here serves:
// the design-time base the extenders' designers derive from.
namespace AjaxControlToolkit.Design {
	using System.Web.UI.Design;

	public class ExtenderControlBaseDesigner<T> : ExtenderControlDesigner where T : ExtenderControlBase {
	}
}
