/*
 * Checks the data layer on fixed inputs: the SQL that SqlBuilder writes for each statement type on
 * a four-field table, the reading of advanced-search operator and condition strings, the search
 * parameter each type gives, ChangeType, and the GridView edit row.
 */
using System;
using DORLERO.Core.Data;
using DORLERO.Data;
using System.Web.UI.WebControls;
using Xunit;

namespace DORLERO.Tests {
	using Core = DORLERO.Data.Core;
	using Table = DORLERO.Data.Table;

	public class DataTests {
		[Theory]
		[InlineData(DbmsType.Odbc, "?", "?", "?")]
		[InlineData(DbmsType.SqlClient, "@ID", "@Seq", "@Name")]
		public void SqlBuilderBuildsEachStatement(DbmsType dbType, string id, string seq, string name) {
			Table table = new Table { TableName = "Items", DefaultFilter = "Active = 1", GroupBy = "ID", Having = "COUNT(*) > 0", DefaultOrderBy = "Name" };
			foreach (string key in new[] { "ID", "Seq", "Name", "Note" }) {
				table.Add(key);
				// Fields counts from 1, so Fields(Count) is the field just added; its column name
				// and parameter name both take the key.
				table.Fields(table.Count).FieldName = table.Fields(table.Count).ParameterName = key;
			}
			// ID alone is the key and so forms the WHERE of Select, Update and Delete. Seq, which
			// is auto-increment, and Note, which is not generated, drop out of Insert and Update,
			// yet Note is still selected.
			table.Fields(1).IsPrimaryKey = true;
			table.Fields(1).AliasName = "Key";
			table.Fields(2).IsAutoIncrement = true;
			table.Fields(4).IsGenerateToSql = false;
			SqlBuilder builder = new SqlBuilder(dbType, "[", "]");

			// The alias is quoted with the builder's brackets, and the filter is ANDed in
			// parentheses between DefaultFilter and the key condition.
			Assert.Equal("SELECT ID As [Key], Seq, Name, Note FROM Items WHERE Active = 1 AND (Seq > 1) AND (ID = " + id + ") GROUP BY ID HAVING COUNT(*) > 0 ORDER BY Name",
				builder.GetSqlCommand(table, SqlType.Select, true, "Seq > 1", ""));
			Assert.Equal("INSERT INTO Items(ID, Seq, Name) VALUES (" + id + ", " + seq + ", " + name + ")",
				builder.GetSqlCommand(table, SqlType.Insert, false, "", ""));
			Assert.Equal("UPDATE Items SET Name = " + name + " WHERE Active = 1 AND (ID = " + id + ")",
				builder.GetSqlCommand(table, SqlType.Update, false, "", ""));
			Assert.Equal("DELETE FROM Items WHERE Active = 1 AND (ID = " + id + ")",
				builder.GetSqlCommand(table, SqlType.Delete, true, "", ""));
			// The count query keeps GROUP BY and HAVING but drops the columns, the key condition
			// and ORDER BY.
			Assert.Equal("SELECT COUNT(*) FROM Items WHERE Active = 1 AND (Seq > 1) GROUP BY ID HAVING COUNT(*) > 0",
				builder.GetCountSqlCommand(table, "Seq > 1"));
		}

		[Theory]
		[InlineData("=,,", AdvancedSearchType.Equal)]
		[InlineData("LIKE,',%", AdvancedSearchType.Starting)]
		[InlineData("LIKE,%,%", AdvancedSearchType.Contains)]
		[InlineData("BETWEEN,,", AdvancedSearchType.Between)]
		[InlineData("~,,", AdvancedSearchType.None)]
		[InlineData("=", AdvancedSearchType.None)]
		[InlineData(null, AdvancedSearchType.None)]
		public void AdvancedSearchTypeComesFromTheOperatorString(string op, AdvancedSearchType expected) {
			// An operator without its two comma-separated affix parts gives None, and so do an
			// unknown operator and null.
			Assert.Equal(expected, Core.GetAdvancedSearchType(op));
		}

		[Theory]
		[InlineData("AND,,", AdvancedSearchCond.And)]
		[InlineData("OR,,", AdvancedSearchCond.Or)]
		[InlineData("OR", AdvancedSearchCond.None)]
		public void AdvancedSearchCondComesFromTheConditionString(string cond, AdvancedSearchCond expected) {
			Assert.Equal(expected, Core.GetAdvancedSearchCond(cond));
		}

		[Theory]
		[InlineData(AdvancedSearchType.Contains, "LIKE", "%", "%")]
		[InlineData(AdvancedSearchType.Starting, "LIKE", "", "%")]
		[InlineData(AdvancedSearchType.None, "", "", "")]
		public void AdvancedSearchParmGivesOperatorAndAffixes(AdvancedSearchType type, string op, string prefix, string suffix) {
			Core.SearchParm parm = Core.SetAdvancedSearchParm(type);
			Assert.Equal(new[] { op, prefix, suffix }, new[] { parm.Operator, parm.Prefix, parm.Suffix });
		}

		[Fact]
		public void ChangeTypeHandlesNullablesAndKeepsWhatDoesNotConvert() {
			// Nullable targets convert to their underlying type, null stays null, text that cannot
			// convert comes back unchanged, and a null type throws.
			Assert.Equal(5, Core.ChangeType("5", typeof(int?)));
			Assert.Null(Core.ChangeType(null, typeof(int?)));
			Assert.Equal("abc", Core.ChangeType("abc", typeof(int)));
			Assert.Throws<ArgumentNullException>(() => Core.ChangeType("5", null));
		}

		[Fact]
		public void GridViewEditRowIsTheRowBeingEdited() {
			GridView grid = new GridView { DataSource = new[] { new { A = 1 }, new { A = 2 } }, EditIndex = 1 };
			grid.DataBind();
			Assert.Same(grid.Rows[1], Core.GetGridViewEditRow(grid));
			Assert.Null(Core.GetGridViewEditRow(null));
		}
	}
}
