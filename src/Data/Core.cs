/*
 * Provides shared helpers for pages and data access. It turns a comma-separated advanced-search
 * operator string into an AdvancedSearchType or AdvancedSearchCond. SetAdvancedSearchParm then
 * maps that type to a SearchParm holding the SQL operator and the wildcard text to put around the
 * value. ResolvePath rewrites a "~/" data source in a connection string to a physical path and
 * caches the result in a static dictionary guarded by a lock. The remaining helpers find a
 * GridView's edit row and convert values to a target type, including Nullable types.
 */
namespace DORLERO.Data {
	using System;
	using System.ComponentModel;
	using System.Data.Odbc;
	using System.Data.OleDb;
	using System.Data.SqlClient;
	using System.Security.Cryptography;
	using System.Text.RegularExpressions;
	using System.Web.UI.WebControls;
	using System.Xml.XPath;
	using DORLERO.Core.Data;

	/// <summary>
	/// The core class which contains constants and common procedures
	/// </summary>
	public class Core {
		#region Constants

		/// <summary>
		/// 标识当前页面类型的字母数组
		/// </summary>
		public static string[] PageTypeAbbr = { "L", "V", "U", "D", "A", "S", "R" };
		#endregion 

        /// <summary>
        /// 查询参数类
        /// </summary>
        public class SearchParm
        {
            //combined search operator: AND, OR
            private string strOperator = string.Empty;

            /// <summary>
            /// 获取或设置操作符：AND，OR
            /// </summary>
            /// <value>操作符：AND，OR</value>
            public string Operator
            {
                get { return this.strOperator; }
                set { this.strOperator = value; }
            }

            //prefix (Start, End, Like)
            private string strPrefix = string.Empty;

            /// <summary>
            /// 获取或设置前缀
            /// </summary>
            /// <value>前缀 (Start, End, Like)</value>
            public string Prefix
            {
                get { return this.strPrefix; }
                set { this.strPrefix = value; }
            }

            //suffix (End, Like)
            private string strSuffix = string.Empty;

            /// <summary>
            /// 获取或设置后缀 (End, Like)
            /// </summary>
            /// <value>后缀 (End, Like)</value>
            public string Suffix
            {
                get { return this.strSuffix; }
                set { this.strSuffix = value; }
            }
        }

		/// <summary>
		/// Scans the rows in order and returns the first one whose RowState has the Edit bit set.
		/// The test is a bitwise mask, so a row that is both Alternate and Edit also matches. A
		/// null grid, or a grid with no row in edit mode, gives null.
		/// </summary>
		public static WebControl GetGridViewEditRow(GridView gv) {
			if (gv == null) return null;
			for (int iRow = 0; iRow < gv.Rows.Count; iRow++)
				if ((gv.Rows[iRow].RowState & DataControlRowState.Edit) == DataControlRowState.Edit)
					return gv.Rows[iRow];
			return null;
		}

		/// <summary>
		/// The input must split on commas into exactly three parts, or the result is None. Only the
		/// first part picks the operator, and the second part matters only for LIKE. For example
		/// "=,a,b" gives Equal, while "=,a" has two parts and gives None.
		/// </summary>
		public static AdvancedSearchType GetAdvancedSearchType(string advancedSearchOperator) {
			if (advancedSearchOperator == null) return AdvancedSearchType.None;
			string[] arrOp = advancedSearchOperator.Split(',');
			if (arrOp.Length != 3)
				return AdvancedSearchType.None;
			// Matching is exact and case-sensitive, so "like" or " =" falls through to None.
			switch (arrOp[0]) {
				case "=":
					return AdvancedSearchType.Equal;
				case "<>":
					return AdvancedSearchType.NotEqual;
				case "<":
					return AdvancedSearchType.Less;
				case "<=":
					return AdvancedSearchType.LessEqual;
				case ">":
					return AdvancedSearchType.Greater;
				case ">=":
					return AdvancedSearchType.GreaterEqual;
				case "LIKE":
					// A second part that is a single quote means a prefix match (Starting). Any
					// other second part with LIKE means a substring match (Contains).
					if (arrOp[1] == "'")
						return AdvancedSearchType.Starting;
					return AdvancedSearchType.Contains;
				case "NOT LIKE":
					return AdvancedSearchType.NotContains;
				case "BETWEEN":
					return AdvancedSearchType.Between;
				default:
					return AdvancedSearchType.None;
			}
		}

		/// <summary>
		/// Follows the same three-part rule as GetAdvancedSearchType, but only "AND" or "OR" in the
		/// first part is recognised, matched case-sensitively.
		/// </summary>
		public static AdvancedSearchCond GetAdvancedSearchCond(string sParm) {
			if (sParm == null) return AdvancedSearchCond.None;
			string[] arrCo = sParm.Split(',');
			if (arrCo.Length != 3)
				return AdvancedSearchCond.None;
			switch (arrCo[0]) {
				case "AND":
					return AdvancedSearchCond.And;
				case "OR":
					return AdvancedSearchCond.Or;
				default:
					return AdvancedSearchCond.None;
			} // Switch
		}

        /// <summary>
        /// 获取查询参数
        /// </summary>
        /// <param name="SearchType">查询类型</param>
        /// <returns>查询参数</returns>
		public static SearchParm SetAdvancedSearchParm(AdvancedSearchType SearchType) {
            // Prefix and Suffix are the text the caller puts around the search value. Only the
            // LIKE-based types get "%", and every other type leaves both empty. A type not listed
            // in the switch keeps the SearchParm defaults, so all three strings are empty. For
            // Between only the operator is set, and the caller supplies both bounds.
            SearchParm oParm = new SearchParm();
            switch (SearchType) {
                case AdvancedSearchType.None:
                    oParm.Operator = string.Empty;
                    oParm.Prefix = string.Empty;
                    oParm.Suffix = string.Empty;
                    break;
                case AdvancedSearchType.Equal:
                    oParm.Operator = "=";
                    oParm.Prefix = string.Empty;
                    oParm.Suffix = string.Empty;
                    break;
                case AdvancedSearchType.Greater:
                    oParm.Operator = ">";
                    oParm.Prefix = string.Empty;
                    oParm.Suffix = string.Empty;
                    break;
                case AdvancedSearchType.GreaterEqual:
                    oParm.Operator = ">=";
                    oParm.Prefix = string.Empty;
                    oParm.Suffix = string.Empty;
                    break;
                case AdvancedSearchType.Less:
                    oParm.Operator = "<";
                    oParm.Prefix = string.Empty;
                    oParm.Suffix = string.Empty;
                    break;
                case AdvancedSearchType.LessEqual:
                    oParm.Operator = "<=";
                    oParm.Prefix = string.Empty;
                    oParm.Suffix = string.Empty;
                    break;
                case AdvancedSearchType.NotEqual:
                    oParm.Operator = "<>";
                    oParm.Prefix = string.Empty;
                    oParm.Suffix = string.Empty;
                    break;
                // Wraps the value on both sides. For example "ab" becomes "%ab%", which matches
                // anywhere in the column.
                case AdvancedSearchType.Contains:
                    oParm.Operator = "LIKE";
                    oParm.Prefix = "%";
                    oParm.Suffix = "%";
                    break;
                case AdvancedSearchType.NotContains:
                    oParm.Operator = "NOT LIKE";
                    oParm.Prefix = "%";
                    oParm.Suffix = "%";
                    break;
                // Adds only a trailing wildcard, so "ab" becomes "ab%" and matches values starting
                // with "ab".
                case AdvancedSearchType.Starting:
                    oParm.Operator = "LIKE";
                    oParm.Prefix = string.Empty;
                    oParm.Suffix = "%";
                    break;
                case AdvancedSearchType.Between:
                    oParm.Operator = "BETWEEN";
                    oParm.Prefix = string.Empty;
                    oParm.Suffix = string.Empty;
                    break;
            }

            return oParm;
        }

		/// <summary>
		/// 检索 DataSource 路径中的 ~/ 路径
		/// </summary>
		/// <param name="dataSourcePath">DataSource 路径 </param>
		/// <returns>转换后的路径 </returns>
		/// <remarks>Only needs to be done once per SqlString</remarks>
		private static System.Collections.Specialized.StringDictionary paths =
			new System.Collections.Specialized.StringDictionary();
		/// <summary>
		/// Results are cached per input string for the life of the process, and the lock keeps
		/// concurrent requests from adding the same key twice. StringDictionary lowercases its
		/// keys, so inputs that differ only in case share one cache entry. A null input fails at
		/// ContainsKey, before the try block.
		/// </summary>
		public static string ResolvePath(string dataSourcePath) {
			lock (paths) {
				if (!paths.ContainsKey(dataSourcePath)) {
					try {
						// Group 1 is the "~/" or "~\" after "Data Source =", with any spacing and
						// any case. Group 2 is the rest of the value, up to the next ";". For
						// "Data Source=~/App_Data/db.mdb;X=1", group 2 is "App_Data/db.mdb".
						string pattern =
							"data\\s*source\\s*=\\s*(?<1>~[/\\\\])(?<2>[^;]*)";
						var rxDs =
							new Regex(pattern,
								RegexOptions.IgnoreCase | RegexOptions.Compiled);
						Match m = rxDs.Match(dataSourcePath);
						string dataSourceDir;
						string newPath;
						if (m.Success) {
							dataSourceDir = m.Groups[2].Value;
							// Needs an active HttpContext. Without one the call throws, and the
							// catch below caches the input unchanged.
							string serverMapPath =
								System.Web.HttpContext.Current.Server.MapPath("~/" +
								dataSourceDir);
							// Keeps the text before "~", inserts the mapped physical path, then
							// appends everything after group 2. Only the "~/..." part is replaced
							// and any following ";X=1" is kept.
							newPath = dataSourcePath.Substring(0,
								m.Groups[1].Index) + serverMapPath +
								dataSourcePath.Substring(m.Groups[2].Index +
								dataSourceDir.Length);
						} else {
							newPath = dataSourcePath;
						}
						paths.Add(dataSourcePath, newPath);
					} catch {
						// Any failure caches the original string, so that input is never retried
						// and always comes back unchanged.
						paths.Add(dataSourcePath, dataSourcePath);
					}
				}
				return paths[dataSourcePath];
			}
		}

		/// <summary>
		/// Change the type of an object to destination type.
		/// </summary>
		/// <param name="value">arg to convert</param>
		/// <param name="conversionType">system.type to convert arg</param>
		/// <returns>object</returns>
		public static object ChangeType(object value, Type conversionType) {
			// Wraps Convert.ChangeType and adds Nullable<T> support by converting to the
			// underlying type instead. A conversion failure returns the input as-is rather than
			// throwing, so callers may get the original type back. For example ("12",
			// typeof(int?)) gives the int 12, while ("abc", typeof(int)) throws FormatException
			// internally and returns "abc".
			if (conversionType == null)
				throw (new ArgumentNullException("conversionType"));
			if (conversionType.IsGenericType &&
				conversionType.GetGenericTypeDefinition().Equals(
				typeof(Nullable<>))) {
				// A null value for a Nullable target is returned directly, because the
				// NullableConverter path below needs a value to convert.
				if (value == null)
					return null;
				// It's a nullable type, so instead get the underlying type
				var nc = new NullableConverter(conversionType);
				conversionType = nc.UnderlyingType;
			}
			try {
				return Convert.ChangeType(value, conversionType);
			} catch (Exception) {
				return value;
			}
		}
	} // Core Class
} // Namespace
