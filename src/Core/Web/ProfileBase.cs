namespace DORLERO.Core.Web {
	using System;

	/// <summary>
	/// 项目设置的基类，保存在 Session 中
	/// </summary>
	[Serializable]
	public class GlobalProfileBase {
	}

	/// <summary>
	/// 表设置的基类，保存在 Session 中
	/// </summary>
	[Serializable]
	public class TableProfileBase {
	}

	/// <summary>
	/// 字段设置的基类，保存在 Session 中
	/// </summary>
	[Serializable]
	public class FieldProfileBase {
	}
}
