// Stand-in for the AjaxControlToolkit package, which no package registry here serves:
// the extenders name these classes only in typeof, for RequiredScript.
namespace AjaxControlToolkit {
	public class CommonToolkitScripts {
	}

	public class PopupExtender {
	}

	public class TimerScript {
	}
}
