namespace DORLERO.Core.Data {
	/// <summary>
	/// 数据库类型
	/// </summary>
	public enum DbmsType {
		Odbc,
		OleDb,
		SqlClient
	}

	/// <summary>
	/// SQL 命令类型
	/// </summary>
	public enum SqlType {
		Select,
		Insert,
		Update,
		Delete
	}

	/// <summary>
	/// 高级查询的比较类型
	/// </summary>
	public enum AdvancedSearchType {
		None,
		Equal,
		NotEqual,
		Less,
		LessEqual,
		Greater,
		GreaterEqual,
		Starting,
		Contains,
		NotContains,
		Between
	}

	/// <summary>
	/// 高级查询的组合条件
	/// </summary>
	public enum AdvancedSearchCond {
		None,
		And,
		Or
	}

	/// <summary>
	/// 基本查询类型
	/// </summary>
	public enum BasicSearchType {
	}

	public class Database {
		/// <summary>
		/// 返回 SQL 命令中的参数名：Odbc 和 OleDb 用 ?，SqlClient 用 @参数名
		/// </summary>
		public static string GetSqlParameterName(DbmsType dbType, string parameterName) {
			if (dbType == DbmsType.SqlClient)
				return "@" + parameterName;
			return "?";
		}
	}
}
