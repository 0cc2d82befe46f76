using DORLERO.Core.Data;

namespace DORLERO.Data {
	/// <summary>
	/// Adds two sort strings to FieldBase; both start empty, never null.
	/// </summary>
	public class Field : FieldBase {
		public string SortName = string.Empty;
		public string SortParm = string.Empty;
		///<summary>security: set the path value(full path) to avoid the intruder attack. FullPath = Server.MapPath(FieldUploadPath) </summary>
		public string FieldUploadPath;
		
		public Field() {
		
		}
	}
}
