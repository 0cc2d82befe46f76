namespace DORLERO.Core.Data {
	using System.Collections.Specialized;

	/// <summary>
	/// 表的基类：表的信息和按添加顺序保存的字段
	/// </summary>
	public class TableBase<T> where T : FieldBase {
		public string TableName = string.Empty;
		public string DefaultFilter = string.Empty;
		public string GroupBy = string.Empty;
		public string Having = string.Empty;
		public string DefaultOrderBy = string.Empty;

		private OrderedDictionary fields = new OrderedDictionary();

		/// <summary>
		/// 字段的个数
		/// </summary>
		public int Count {
			get { return fields.Count; }
		}

		/// <summary>
		/// 返回第 index 个字段，从 1 开始
		/// </summary>
		public T Fields(int index) {
			return (T)fields[index - 1];
		}

		/// <summary>
		/// 以 key 添加字段
		/// </summary>
		public void Add(string key, T field) {
			fields.Add(key, field);
		}
	}
}
