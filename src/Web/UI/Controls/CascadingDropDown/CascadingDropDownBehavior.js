// CascadingDropDown 的客户端行为：按父列表的值从服务器方法加载下拉列表的选项
Type.registerNamespace('DORLERO.Web.UI.Controls');

DORLERO.Web.UI.Controls.CascadingDropDownBehavior = function(element) {
	DORLERO.Web.UI.Controls.CascadingDropDownBehavior.initializeBase(this, [element]);
	this._EnabledDropDown = true;
	this._parentElement = null;
	this._changeHandler = null;
	this._parentChangeHandler = null;
};

DORLERO.Web.UI.Controls.CascadingDropDownBehavior.prototype = {
	initialize: function() {
		DORLERO.Web.UI.Controls.CascadingDropDownBehavior.callBaseMethod(this, 'initialize');
		this._changeHandler = Function.createDelegate(this, this._saveState);
		$addHandler(this.get_element(), 'change', this._changeHandler);
		if (this._ParentControlID) {
			this._parentElement = $get(this._ParentControlID);
			this._parentChangeHandler = Function.createDelegate(this, this._load);
			$addHandler(this._parentElement, 'change', this._parentChangeHandler);
		}
		this._load();
	},

	dispose: function() {
		if (this._changeHandler)
			$removeHandler(this.get_element(), 'change', this._changeHandler);
		if (this._parentChangeHandler)
			$removeHandler(this._parentElement, 'change', this._parentChangeHandler);
		this._changeHandler = this._parentChangeHandler = null;
		DORLERO.Web.UI.Controls.CascadingDropDownBehavior.callBaseMethod(this, 'dispose');
	},

	// 父列表的已知值加上父列表当前的值，格式为 ParseKnownCategoryValuesString 所读的 "类别:值;"
	get_knownCategoryValues: function() {
		if (!this._parentElement)
			return '';
		var parent = Sys.UI.Behavior.getBehaviorsByType(this._parentElement, DORLERO.Web.UI.Controls.CascadingDropDownBehavior)[0];
		return (parent ? parent.get_knownCategoryValues() : '') + this._ParentCategory + ':' + this._parentElement.value + ';';
	},

	_load: function() {
		if (this._parentElement && !this._parentElement.value) {
			this._fill([{ name: this._PromptText, value: '' }], 0, false);
			return;
		}
		this._fill([{ name: this._LoadingText, value: '' }], 0, false);
		Sys.Net.WebServiceProxy.invoke(this._ServicePath, this._ServiceMethod, false,
			{ knownCategoryValues: this.get_knownCategoryValues(), category: this._Category, sqlCommand: this._SqlStmt, displayFieldNames: this._DisplayFieldNames },
			Function.createDelegate(this, this._onLoaded), Function.createDelegate(this, this._onFailed));
	},

	_onLoaded: function(result) {
		var items = [{ name: this._PromptText, value: '' }], selected = 0;
		var selectedValue = (this._SelectedValue || '').split(':::')[0];
		for (var i = 0; i < result.length; i++) {
			items.push(result[i]);
			if (selectedValue ? result[i].value == selectedValue : result[i].isDefaultValue)
				selected = items.length - 1;
		}
		this._fill(items, selected, this._EnabledDropDown);
	},

	_onFailed: function(error) {
		this._fill([{ name: error.get_message(), value: '' }], 0, false);
	},

	// 填充列表，写入客户端状态，并触发 change 事件使子列表重新加载
	_fill: function(items, selected, enabled) {
		var list = this.get_element();
		list.options.length = 0;
		for (var i = 0; i < items.length; i++)
			list.options[i] = new Option(items[i].name, items[i].value);
		list.selectedIndex = selected;
		list.disabled = !enabled;
		this._saveState();
		var e = document.createEvent('HTMLEvents');
		e.initEvent('change', true, false);
		list.dispatchEvent(e);
	},

	// 把所选项的 "值:::文本" 写入客户端状态字段
	_saveState: function() {
		var list = this.get_element(), option = list.options[list.selectedIndex];
		if (this._ClientStateFieldID)
			$get(this._ClientStateFieldID).value = option ? option.value + ':::' + option.text : '';
	}
};

(function(prototype, names) {
	for (var i = 0; i < names.length; i++) (function(name) {
		prototype['get_' + name] = function() { return this['_' + name]; };
		prototype['set_' + name] = function(value) { this['_' + name] = value; };
	})(names[i]);
})(DORLERO.Web.UI.Controls.CascadingDropDownBehavior.prototype,
	['ParentControlID', 'Category', 'PromptText', 'LoadingText', 'SelectedValue', 'ServicePath', 'ServiceMethod',
	 'SqlStmt', 'ParentCategory', 'DisplayFieldNames', 'EnabledDropDown', 'ClientStateFieldID']);

DORLERO.Web.UI.Controls.CascadingDropDownBehavior.registerClass('DORLERO.Web.UI.Controls.CascadingDropDownBehavior', Sys.UI.Behavior);

if (typeof(Sys) !== 'undefined') Sys.Application.notifyScriptLoaded();
