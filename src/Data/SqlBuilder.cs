/*
 * Builds SQL statement text from Table metadata: SELECT, INSERT, UPDATE, DELETE and a COUNT query.
 * Each statement starts from the table's DefaultFilter, ANDed with the caller's parenthesised
 * WHERE text, and then adds primary-key conditions when a single record is targeted. Column values
 * and key conditions use parameter placeholders named through Database.GetSqlParameterName for the
 * configured DbmsType. The quote strings are used only for SELECT aliases. Fields are read
 * 1-based, from Fields(1) to Fields(Count), and caller-supplied WHERE and ORDER BY text goes into
 * the SQL unchanged.
 */
namespace DORLERO.Data {
	using DORLERO.Core.Data;

    /// <summary>
    /// 生成 SQL 命令
    /// </summary>
	public class SqlBuilder {

        /// <summary>
        /// 数据库类型
        /// </summary>
		private DbmsType _DbType = DbmsType.Odbc; 

        /// <summary>
        /// SQL 命令中字段的左括号
        /// </summary>
		private string _DbQuoteS = "[";

        /// <summary>
        /// SQL 命令中字段的右括号
        /// </summary>
		private string _DbQuoteE = "]";

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="dbType">数据库类型</param>
        /// <param name="quoteStart">命令中左括号</param>
        /// <param name="quoteEnd">命令中右括号</param>
		public SqlBuilder(DbmsType dbType, string quoteStart, string quoteEnd) {
			_DbType = dbType;
			_DbQuoteS = quoteStart;
			_DbQuoteE = quoteEnd;
		}

        /// <summary>
        /// 返回统计记录总数的 SQL 语句
        /// </summary>
        /// <param name="table">要统计的表</param>
        /// <param name="whereClause">查询记录的条件</param>
        /// <returns>返回统计记录总数的 SQL 语句</returns>
        public string GetCountSqlCommand(Table table, string whereClause)
        {
            // For example, with DefaultFilter "A=1" and whereClause "B=2" the result is "SELECT
            // COUNT(*) FROM T WHERE A=1 AND (B=2)". When the table has GroupBy set, COUNT(*)
            // yields one row per group rather than a single total.
            string sSql = "SELECT COUNT(*) FROM " + table.TableName;
			string filter = table.DefaultFilter;
			// The condition is skipped only for an exactly empty string, so callers pass "" for no
			// extra condition.
			if (whereClause != string.Empty) {
				if (filter != string.Empty)
					filter += " AND ";
                filter += "(" + whereClause + ")";
			}
			string group = table.GroupBy;
			string having = table.Having;
			if (! string.IsNullOrEmpty(filter))
				sSql += " WHERE " + filter;
			if (! string.IsNullOrEmpty(group))
				sSql += " GROUP BY " + group;
			if (! string.IsNullOrEmpty(having))
				sSql += " HAVING " + having;
			return sSql;
		} // GetCountSqlCommand() Method

        /// <summary>
        /// 返回指定 SQL 类型的 SQL 命令
        /// </summary>
        /// <param name="table">相关的表</param>
        /// <param name="sqlType">要查询的 SQL 类型</param>
        /// <param name="hasParm">是否有查询参数？</param>
        /// <param name="whereClause">条件部分的 SQL</param>
        /// <param name="orderByClause">按什么排序？</param>
        /// <returns>返回指定 SQL 类型的 SQL 命令</returns>
		public string GetSqlCommand(Table table, SqlType sqlType, bool hasParm, string whereClause, string orderByClause) {
			// Always builds the ORDER BY part.
			return GetSqlCommand(table, sqlType, hasParm, whereClause, orderByClause, true);
		} // GetSqlCommand() Method

        /// <summary>
        /// 返回指定 SQL 类型的 SQL 命令
        /// </summary>
        /// <param name="table">相关的表</param>
        /// <param name="sqlType">要查询的 SQL 类型</param>
        /// <param name="hasParm">是否有查询参数？</param>
        /// <param name="whereClause">条件部分的 SQL</param>
        /// <param name="orderByClause">按什么排序？</param>
        /// <param name="isBuiltOrderClause">是否构建排序部分？</param>
        /// <returns>返回指定 SQL 类型的 SQL 命令</returns>
		public string GetSqlCommand(Table table, SqlType sqlType, bool hasParm, string whereClause, string orderByClause, bool isBuiltOrderClause) {
			// The filter is built from DefaultFilter plus whereClause, exactly as in
			// GetCountSqlCommand. Each case then adds its own clauses. A SqlType without a case
			// returns an empty string.
			string sResult = string.Empty, sTableName = table.TableName;
			string sqlWhereClause = string.Empty;
			string filter = table.DefaultFilter;
			if (whereClause != string.Empty) {
				if (filter != string.Empty)
					filter += " AND ";
                filter += "(" + whereClause + ")";
			}
			string group = table.GroupBy;
			string having = table.Having;
			string orderBy = table.DefaultOrderBy;
			switch (sqlType) {
				case SqlType.Select:
					sResult = "SELECT " + GetSqlFields(table, sqlType);
					sResult += " FROM " + sTableName;
					// With hasParm set, the key condition narrows the SELECT to one record
					// identified by the primary-key parameters.
					if (hasParm) {
						if (filter != string.Empty)
							filter += " AND ";
						filter += "(" + GetSqlPrimaryKeyFields(table) + ")";
					}
					if (! string.IsNullOrEmpty(filter))
						sResult += " WHERE " + filter;
					if (! string.IsNullOrEmpty(group))
						sResult += " GROUP BY " + group;
					if (! string.IsNullOrEmpty(having))
						sResult += " HAVING " + having;
					// A non-empty caller order replaces the table's DefaultOrderBy; the two are
					// not combined.
					if (! string.IsNullOrEmpty(orderByClause))
						orderBy = orderByClause;
					// When isBuiltOrderClause is false, ORDER BY is left out even if an order
					// exists, for callers that apply ordering themselves.
					if (! string.IsNullOrEmpty(orderBy))
						if (isBuiltOrderClause)
							sResult += " ORDER BY " + orderBy;
					break;
				case SqlType.Insert:
					// The column list and the VALUES list come from two loops with the same
					// IsGenerateToSql test, so they line up by position. Fields A and B give
					// "INSERT INTO T(A, B) VALUES (" followed by their two placeholders.
					sResult = "INSERT INTO " + sTableName + "(" + GetSqlFields(table, sqlType) + ") VALUES (" + GetSqlFieldsParm(table) + ")";
					break;
				case SqlType.Update:
					// UPDATE always adds the key condition, whatever hasParm says. Key and
					// auto-increment fields are left out of the SET list, so keys appear only in
					// the WHERE clause.
					if (filter != string.Empty)
						filter += " AND ";
					filter += "(" + GetSqlPrimaryKeyFields(table) + ")";
					sResult = "UPDATE " + sTableName + " SET " + GetSqlFields(table, sqlType) + " WHERE " + filter;
					break;
				case SqlType.Delete:
					// Without hasParm the DELETE is limited only by DefaultFilter and whereClause,
					// so it can affect many rows.
					if (hasParm) {
						if (filter != string.Empty)
							filter += " AND ";
						filter += "(" + GetSqlPrimaryKeyFields(table) + ")";
					}
					sResult = "DELETE FROM " + sTableName + " WHERE " + filter;
					break;
			}
			return sResult;
		} // GetSqlCommand() Method

        /// <summary>
        ///  返回主键部分的命令
        /// </summary>
        /// <param name="tbl">相关的表</param>
        /// <returns>表主键部分的命令</returns>
        private string GetSqlPrimaryKeyFields(Table tbl)
        {
            // Produces "K1 = p1 AND K2 = p2" for each primary-key field in field order, or an
            // empty string when the table has no key field.
            string retValue = "";
            for (int i = 1; i <= tbl.Count; ++i)
                if (tbl.Fields(i).IsPrimaryKey)
                {
                    if (retValue != "")
                        retValue += " AND ";
                    retValue = retValue + tbl.Fields(i).FieldName + " = " + GetSqlFieldParm(tbl.Fields(i));
                }
            return retValue;
        }

        /// <summary>
        /// 返回全部字段值的命令
        /// </summary>
        /// <param name="tbl">相关的表</param>
        /// <returns>表全部字段值部分的命令</returns>
        private string GetSqlAllValuesFields(Table tbl)
        {
            // Builds the same "name = placeholder" AND chain as the key condition, but over every
            // field marked IsGenerateToSql.
            string retValue = "";
            for (int i = 1; i <= tbl.Count; ++i)
                if (tbl.Fields(i).IsGenerateToSql)
                {
                    if (retValue != "")
                        retValue += " AND ";
                    retValue = retValue + tbl.Fields(i).FieldName + " = " + GetSqlFieldParm(tbl.Fields(i));
                }
            return retValue;
        }

        /// <summary>
        /// 获取表中的字段
        /// </summary>
        /// <param name="tbl">相关的表</param>
        /// <param name="sqlType">Sql 命令类型</param>
        /// <returns>表中的字段</returns>
        private string GetSqlFields(Table tbl, SqlType sqlType)
        {
            // SELECT lists every field. An alias is added as "As [Alias]" when set, unless the
            // field name already is that quoted alias: with [ and ], FieldName "t.Nm" and alias
            // "Name" give "t.Nm As [Name]", but FieldName "[Name]" gets no alias. Any SqlType
            // other than the three handled here returns an empty string.
            string retValue = "";
            switch (sqlType)
            {
                case SqlType.Select:
                    for (int i = 1; i <= tbl.Count; ++i)
                    {
                        if (retValue != "")
                            retValue += ", ";
                        retValue += tbl.Fields(i).FieldName;
                        if (!string.IsNullOrEmpty(tbl.Fields(i).AliasName) && tbl.Fields(i).FieldName != _DbQuoteS + tbl.Fields(i).AliasName + _DbQuoteE)
                            retValue += " As " + _DbQuoteS + tbl.Fields(i).AliasName + _DbQuoteE;
                    }
                    break;
                case SqlType.Insert:
                    for (int i = 1; i <= tbl.Count; ++i)
                    {
                        if (tbl.Fields(i).IsGenerateToSql)
                        {
                            if (retValue != "")
                                retValue += ", ";
                            retValue += tbl.Fields(i).FieldName;
                        }
                    }
                    break;
                case SqlType.Update:
                    for (int i = 1; i <= tbl.Count; ++i)
                    {
                        if (tbl.Fields(i).IsGenerateToSql && !tbl.Fields(i).IsAutoIncrement && !tbl.Fields(i).IsPrimaryKey)
                        {
                            if (retValue != "")
                                retValue += ", ";
                            retValue = retValue + tbl.Fields(i).FieldName + " = " + GetSqlFieldParm(tbl.Fields(i));
                        }
                    }
                    break;
            }
            return retValue;
        }

        /// <summary>
        /// 获取表中所有字段的参数集合
        /// </summary>
        /// <param name="tbl">相关的表</param>
        /// <returns>表中所有字段的参数集合</returns>
        private string GetSqlFieldsParm(Table tbl)
        {
            string retValue = "";
            // Must keep the same filter and order as the Insert branch of GetSqlFields, or values
            // would be bound to the wrong columns.
            for (int i = 1; i <= tbl.Count; ++i)
                if (tbl.Fields(i).IsGenerateToSql)
                {
                    if (retValue != "")
                        retValue += ", ";
                    retValue += GetSqlFieldParm(tbl.Fields(i));
                }
            return retValue;
        }

        /// <summary>
        /// 从 FieldBase 中读取 参数名 
        /// </summary>
        /// <param name="fld">相关的表</param>
        /// <returns>参数名字符串</returns>
        private string GetSqlFieldParm(FieldBase fld)
        {
            // The same placeholder name is used in SET, VALUES and key conditions, so one
            // parameter per field serves every statement.
            return Database.GetSqlParameterName(_DbType, fld.ParameterName);
        }
    } // SqlBuilder Class
} // Namespace
