// Stand-in for the AjaxControlToolkit package, which no package registry here serves:
// a ServicePath is a plain string in markup.
namespace AjaxControlToolkit {
	using System.ComponentModel;

	public class ServicePathConverter : StringConverter {
	}
}
