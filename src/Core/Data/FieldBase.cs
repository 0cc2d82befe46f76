/*
 * Plain record of a column: its names, empty by default, and its flags, of which only
 * IsGenerateToSql starts true.
 */
namespace DORLERO.Core.Data {
	/// <summary>
	/// 字段的基类：SqlBuilder 读取的字段信息
	/// </summary>
	public class FieldBase {
		public string FieldName = string.Empty;
		public string AliasName = string.Empty;
		public string ParameterName = string.Empty;
		public bool IsPrimaryKey = false;
		public bool IsAutoIncrement = false;
		public bool IsGenerateToSql = true;
	}
}
