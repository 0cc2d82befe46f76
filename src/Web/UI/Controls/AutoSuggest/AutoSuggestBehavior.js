// AutoSuggestExtender 的客户端行为：停止输入后按前缀向服务器方法查询，并在文本框下显示提示列表
Type.registerNamespace('DORLERO.Web.UI.Controls');

DORLERO.Web.UI.Controls.AutoSuggestBehavior = function(element) {
	DORLERO.Web.UI.Controls.AutoSuggestBehavior.initializeBase(this, [element]);
	this._cache = {};
	this._timer = null;
	this._list = null;
	this._handlers = null;
};

DORLERO.Web.UI.Controls.AutoSuggestBehavior.prototype = {
	initialize: function() {
		DORLERO.Web.UI.Controls.AutoSuggestBehavior.callBaseMethod(this, 'initialize');
		this._list = document.createElement('div');
		this._list.style.cssText = 'position:absolute;display:none;background:#fff;border:1px solid #888;cursor:default';
		document.body.appendChild(this._list);
		this._handlers = {
			keyup: Function.createDelegate(this, this._onKeyUp),
			keydown: Function.createDelegate(this, this._onKeyDown),
			blur: Function.createDelegate(this, this._hide)
		};
		$addHandlers(this.get_element(), this._handlers);
	},

	dispose: function() {
		if (this._handlers)
			$clearHandlers(this.get_element());
		window.clearTimeout(this._timer);
		if (this._list)
			document.body.removeChild(this._list);
		this._handlers = this._list = null;
		DORLERO.Web.UI.Controls.AutoSuggestBehavior.callBaseMethod(this, 'dispose');
	},

	_onKeyDown: function(e) {
		if (e.keyCode === 27)
			this._hide();
	},

	// 停止输入 CompletionInterval 毫秒后查询
	_onKeyUp: function(e) {
		if (e.keyCode === 27)
			return;
		window.clearTimeout(this._timer);
		this._timer = window.setTimeout(Function.createDelegate(this, this._query), this._CompletionInterval);
	},

	_query: function() {
		var prefix = this.get_element().value;
		if (prefix.length < this._MinimumPrefixLength) {
			this._hide();
			return;
		}
		if (this._EnableCaching && this._cache[prefix]) {
			this._show(this._cache[prefix]);
			return;
		}
		Sys.Net.WebServiceProxy.invoke(this._ServicePath, this._ServiceMethod, false,
			{ prefixText: prefix, count: this._CompletionSetCount, sqlCommand: this._SqlCommand },
			Function.createDelegate(this, function(result) {
				if (this._EnableCaching)
					this._cache[prefix] = result;
				this._show(result);
			}));
	},

	// 显示最多 CompletionSetCount 个提示，点击其中一个填入文本框
	_show: function(items) {
		var element = this.get_element(), list = this._list;
		list.innerHTML = '';
		for (var i = 0; i < items.length && i < this._CompletionSetCount; i++) {
			var item = document.createElement('div');
			item.appendChild(document.createTextNode(items[i]));
			$addHandler(item, 'mousedown', Function.createDelegate(this, function(e) {
				element.value = e.target.firstChild.nodeValue;
				this._hide();
			}));
			list.appendChild(item);
		}
		var location = Sys.UI.DomElement.getLocation(element);
		list.style.left = location.x + 'px';
		list.style.top = (location.y + element.offsetHeight) + 'px';
		list.style.minWidth = element.offsetWidth + 'px';
		list.style.display = items.length ? '' : 'none';
	},

	_hide: function() {
		this._list.style.display = 'none';
	}
};

(function(prototype, names) {
	for (var i = 0; i < names.length; i++) (function(name) {
		prototype['get_' + name] = function() { return this['_' + name]; };
		prototype['set_' + name] = function(value) { this['_' + name] = value; };
	})(names[i]);
})(DORLERO.Web.UI.Controls.AutoSuggestBehavior.prototype,
	['ServicePath', 'ServiceMethod', 'SqlCommand', 'MinimumPrefixLength', 'CompletionInterval', 'CompletionSetCount', 'EnableCaching']);

DORLERO.Web.UI.Controls.AutoSuggestBehavior.registerClass('DORLERO.Web.UI.Controls.AutoSuggestBehavior', Sys.UI.Behavior);

if (typeof(Sys) !== 'undefined') Sys.Application.notifyScriptLoaded();
