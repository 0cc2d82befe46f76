/*
 * Defines an expression builder for the "EWCode" prefix that puts the expression text into the
 * compiled page as a raw code snippet. It also defines CustomProfile, which keeps per-user
 * GlobalProfile, TableProfile and FieldProfile objects in session state. Each is created on first
 * request and is keyed by project, table and field names joined with underscores.
 */
namespace DORLERO.Web.Compilation {
	using System.CodeDom;
	using System.Web.Compilation;
	using System.Web.UI;

	[ExpressionPrefix("EWCode")]
	public class CodeExpressionBuilder : ExpressionBuilder {
		public override CodeExpression GetCodeExpression(BoundPropertyEntry entry,
			object parsedData, ExpressionBuilderContext context) {
			// The expression text is emitted verbatim as source code in the page's generated class
			// and runs when that property is bound.
			return new CodeSnippetExpression(entry.Expression);
		}
	}
}

namespace DORLERO.Web {
	using System;
	using System.CodeDom;
	using System.Web.Compilation;
	using System.Web.UI;

    /// <summary>
    /// 获取保存在 Session 中的设置信息
    /// </summary>
	[Serializable()]
	public sealed class CustomProfile {
		/// <summary>
		/// 构造函数
		/// </summary>
		public CustomProfile() {
		}

		/// <summary>
		/// GetGlobal Method of Global currentUserProfile
		/// </summary>
        /// <param name="ProjectName">项目ID</param> 
        /// <returns>保存在 Session 中的相关项目的设置信息</returns>
		public static GlobalProfile GetGlobal(string ProjectName) {
			string cpKey = "Profile";
			string sKey = ProjectName + "_" + cpKey;
			// Creates the profile the first time and stores it, so later calls in the same session
			// return the same instance. The key is, for example, "P_Profile" for project "P".
			if (System.Web.HttpContext.Current.Session[sKey] == null)
				System.Web.HttpContext.Current.Session[sKey] = new GlobalProfile();
			return (GlobalProfile)System.Web.HttpContext.Current.Session[sKey];
		}

		/// <summary>
		/// GetTable Method of Global currentUserProfile
		/// </summary>
		public static TableProfile GetTable(string ProjectName, string TableName) {
			string cpKey = "Profile";
			// The key is, for example, "P_Orders_Profile" for project "P" and table "Orders".
			string sKey = ProjectName + "_" + TableName + "_" + cpKey;
			if (System.Web.HttpContext.Current.Session[sKey] == null)
				System.Web.HttpContext.Current.Session[sKey] = new TableProfile();
			return (TableProfile)System.Web.HttpContext.Current.Session[sKey];
		}

		public static FieldProfile GetField(string ProjectName, string TableName, string FieldName) {
			string cpKey = "Profile";
			// The key adds the field name, so "P_Orders_Qty_Profile" holds one FieldProfile per
			// field.
			string sKey = ProjectName + "_" + TableName + "_" + FieldName + "_" + cpKey;
			if (System.Web.HttpContext.Current.Session[sKey] == null)
				System.Web.HttpContext.Current.Session[sKey] = new FieldProfile();
			return (FieldProfile)System.Web.HttpContext.Current.Session[sKey];
		}
	} // CustomProfile Class
} // Namespace
