namespace DORLERO.Web {
	using System;
	using DORLERO.Core.Data;
	using System.Xml.Serialization;
	using DORLERO.Core.Web;

    /// <summary>
    /// 表的设置
    /// </summary>
	[Serializable()]
	public class TableProfile : TableProfileBase
	{
        /// <summary>
        /// 是否折叠表的信息？
        /// </summary>
		public bool IsCollapsed = false;

        /// <summary>
        /// 查询的条件
        /// </summary>
		public string SearchWhere = string.Empty;

        /// <summary>
        /// 主表页面的 URL 
        /// </summary>
		public string MasterPageUrl = string.Empty;

        /// <summary>
        /// 和父表联系的关键字描述
        /// </summary>
		public string DetailKey = string.Empty;

        /// <summary>
        /// 获取主表的条件
        /// </summary>
		public string MasterWhere = string.Empty;

        /// <summary>
        /// 主表关联的主键
        /// </summary>
		public object MasterKey;


        /// <summary>
        /// 排序字段
        /// </summary>
		public string SortExp = string.Empty; 

        /// <summary>
        /// 排序方式
        /// </summary>
		public string SortType = string.Empty;


        /// <summary>
        /// 查询类型
        /// </summary>
		public BasicSearchType BasicSearchType;

        /// <summary>
        /// 查询比较的值
        /// </summary>
		public string BasicSearchKeyword = string.Empty;


        /// <summary>
        /// 是否显示明细的 grid view 控件
        /// </summary>
		public bool DetailGridViewVisible = false;
	} // Class
}  // Namespace
