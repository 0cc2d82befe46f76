// AddExtraOptionExtender 的客户端行为：在面板中输入新选项，经服务器方法加入查找表后添加到下拉列表并选中
Type.registerNamespace('DORLERO.Web.UI.Controls');

DORLERO.Web.UI.Controls.AddExtraOptionBehavior = function(element) {
	DORLERO.Web.UI.Controls.AddExtraOptionBehavior.initializeBase(this, [element]);
	this._clickHandlers = [];
};

DORLERO.Web.UI.Controls.AddExtraOptionBehavior.prototype = {
	initialize: function() {
		DORLERO.Web.UI.Controls.AddExtraOptionBehavior.callBaseMethod(this, 'initialize');
		$get(this._AddOptionID).style.display = 'none';
		this._onClick(this._AddLinkControlID, function() { $get(this._AddOptionID).style.display = ''; });
		this._onClick(this._CancelButtonControlID, this._cancel);
		this._onClick(this._AddButtonControlID, this._add);
	},

	dispose: function() {
		for (var i = 0; i < this._clickHandlers.length; i++)
			$removeHandler(this._clickHandlers[i][0], 'click', this._clickHandlers[i][1]);
		this._clickHandlers = [];
		DORLERO.Web.UI.Controls.AddExtraOptionBehavior.callBaseMethod(this, 'dispose');
	},

	// 点击时调用 handler，不回发
	_onClick: function(id, handler) {
		var element = $get(id), click = Function.createDelegate(this, function(e) {
			e.preventDefault();
			handler.call(this);
		});
		$addHandler(element, 'click', click);
		this._clickHandlers.push([element, click]);
	},

	_cancel: function() {
		var ids = [this._LinkFieldControlID, this._DisplayFieldControlID, this._DisplayField2ControlID];
		for (var i = 0; i < ids.length; i++)
			if (ids[i])
				$get(ids[i]).value = '';
		$get(this._AddOptionID).style.display = 'none';
	},

	// 读取设置了 ID 的输入框和父列表，有空值时显示其错误信息，否则调用服务器方法添加
	_add: function() {
		var fields = [['link', this._LinkFieldControlID, this._LinkFieldErrorMessage],
			['display', this._DisplayFieldControlID, this._DisplayFieldErrorMessage],
			['display2', this._DisplayField2ControlID, this._DisplayField2ErrorMessage],
			['parent', this._ParentDropDownListControlID, this._ParentFieldErrorMessage]];
		var values = {};
		for (var i = 0; i < fields.length; i++) {
			values[fields[i][0]] = '';
			if (!fields[i][1])
				continue;
			values[fields[i][0]] = $get(fields[i][1]).value;
			if (!values[fields[i][0]]) {
				alert(fields[i][2]);
				return;
			}
		}
		Sys.Net.WebServiceProxy.invoke(this._ServicePath, this._ServiceMethod, false, {
				lookupTableName: this._LookupTableName,
				linkFieldName: this._LinkFieldName, displayFieldName: this._DisplayFieldName,
				displayField2Name: this._DisplayField2Name, parentFieldName: this._ParentFieldName,
				linkFieldQuote: this._LinkFieldQuote, displayFieldQuote: this._DisplayFieldQuote,
				displayField2Quote: this._DisplayField2Quote, parentFieldQuote: this._ParentFieldQuote,
				linkFieldValue: values.link, displayFieldValue: values.display,
				displayField2Value: values.display2, parentFieldValue: values.parent
			}, Function.createDelegate(this, this._onAdded), function(error) { alert(error.get_message()); });
	},

	// 把新选项加入列表并选中，值写入客户端状态字段
	_onAdded: function(option) {
		var list = this.get_element();
		list.options[list.options.length] = new Option(option.name, option.value);
		list.selectedIndex = list.options.length - 1;
		if (this._ClientStateFieldID)
			$get(this._ClientStateFieldID).value = option.value;
		this._cancel();
	}
};

(function(prototype, names) {
	for (var i = 0; i < names.length; i++) (function(name) {
		prototype['get_' + name] = function() { return this['_' + name]; };
		prototype['set_' + name] = function(value) { this['_' + name] = value; };
	})(names[i]);
})(DORLERO.Web.UI.Controls.AddExtraOptionBehavior.prototype,
	['LinkFieldControlID', 'DisplayFieldControlID', 'DisplayField2ControlID', 'ParentDropDownListControlID', 'AddOptionID',
	 'CancelButtonControlID', 'AddLinkControlID', 'AddButtonControlID', 'LookupTableName', 'LinkFieldName', 'DisplayFieldName',
	 'DisplayField2Name', 'ParentFieldName', 'LinkFieldQuote', 'DisplayFieldQuote', 'DisplayField2Quote', 'ParentFieldQuote',
	 'LinkFieldErrorMessage', 'DisplayFieldErrorMessage', 'DisplayField2ErrorMessage', 'ParentFieldErrorMessage',
	 'ServicePath', 'ServiceMethod', 'SelectedValue', 'ClientStateFieldID']);

DORLERO.Web.UI.Controls.AddExtraOptionBehavior.registerClass('DORLERO.Web.UI.Controls.AddExtraOptionBehavior', Sys.UI.Behavior);

if (typeof(Sys) !== 'undefined') Sys.Application.notifyScriptLoaded();
