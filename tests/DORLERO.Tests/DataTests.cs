using System;
using DORLERO.Core.Data;
using DORLERO.Data;
using Xunit;

namespace DORLERO.Tests {
	public class DataTests {
		[Theory]
		[InlineData(DbmsType.Odbc, "?", "?", "?")]
		[InlineData(DbmsType.SqlClient, "@ID", "@Seq", "@Name")]
		public void SqlBuilderBuildsEachStatement(DbmsType dbType, string id, string seq, string name) {
			Table table = new Table { TableName = "Items", DefaultFilter = "Active = 1", GroupBy = "ID", Having = "COUNT(*) > 0", DefaultOrderBy = "Name" };
			foreach (string key in new[] { "ID", "Seq", "Name", "Note" }) {
				table.Add(key);
				table.Fields(table.Count).FieldName = table.Fields(table.Count).ParameterName = key;
			}
			table.Fields(1).IsPrimaryKey = true;
			table.Fields(1).AliasName = "Key";
			table.Fields(2).IsAutoIncrement = true;
			table.Fields(4).IsGenerateToSql = false;
			SqlBuilder builder = new SqlBuilder(dbType, "[", "]");

			Assert.Equal("SELECT ID As [Key], Seq, Name, Note FROM Items WHERE Active = 1 AND (Seq > 1) AND (ID = " + id + ") GROUP BY ID HAVING COUNT(*) > 0 ORDER BY Name",
				builder.GetSqlCommand(table, SqlType.Select, true, "Seq > 1", ""));
			Assert.Equal("INSERT INTO Items(ID, Seq, Name) VALUES (" + id + ", " + seq + ", " + name + ")",
				builder.GetSqlCommand(table, SqlType.Insert, false, "", ""));
			Assert.Equal("UPDATE Items SET Name = " + name + " WHERE Active = 1 AND (ID = " + id + ")",
				builder.GetSqlCommand(table, SqlType.Update, false, "", ""));
			Assert.Equal("DELETE FROM Items WHERE Active = 1 AND (ID = " + id + ")",
				builder.GetSqlCommand(table, SqlType.Delete, true, "", ""));
			Assert.Equal("SELECT COUNT(*) FROM Items WHERE Active = 1 AND (Seq > 1) GROUP BY ID HAVING COUNT(*) > 0",
				builder.GetCountSqlCommand(table, "Seq > 1"));
		}
	}
}
