/*
 * Registers an embedded auto-suggest script as a web resource and defines an AJAX toolkit extender
 * that attaches that client behavior to a text control. The properties marked
 * ExtenderControlProperty are stored through the toolkit's GetPropertyValue and SetPropertyValue
 * and passed to the client behavior. During PreRender the SqlCommand text is replaced by its DES
 * ciphertext under EncryptKey, so the page carries only the encrypted command. Server code
 * decrypts it with DecryptSqlCommand and the same key.
 */
[assembly: System.Web.UI.WebResource("DORLERO.Web.UI.Controls.AutoSuggest.AutoSuggestBehavior.js", "text/javascript")]

namespace DORLERO.Web.UI.Controls {
	using System;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.Web.UI;
	using System.Web.UI.WebControls;
    using AjaxControlToolkit;
    using DORLERO.Core.Security.Cryptography;
    
    /// <summary>
    /// 实现文本框智能感应提示
    /// </summary>
    [ClientScriptResource("DORLERO.Web.UI.Controls.AutoSuggestBehavior", "DORLERO.Web.UI.Controls.AutoSuggest.AutoSuggestBehavior.js")]
    [RequiredScript(typeof(CommonToolkitScripts))]
    [RequiredScript(typeof(PopupExtender))]
    [RequiredScript(typeof(TimerScript))]
    [TargetControlType(typeof(ITextControl))]
    [Designer(typeof(DORLERO.Web.UI.Controls.AutoSuggestDesigner))]
    public class AutoSuggestExtender : ExtenderControlBase
    {
        private const string strCompletionListElementID = "CompletionListElementID";

        /// <summary>
        /// 设置或获取服务器方法路径
        /// </summary>
        [ExtenderControlProperty]
        [DefaultValue("")]
        [UrlProperty()]
        public string ServicePath
        {
            get { return GetPropertyValue<string>(strServicePath, string.Empty); }
            set { SetPropertyValue<string>(strServicePath, value); }
        }
        private const string strServicePath = "ServicePath";


        /// <summary>
        /// 设置或获取调用关联的服务器方法
        /// </summary>
        [ExtenderControlProperty]
        [DefaultValue("")]
        public string ServiceMethod
        {
            get { return GetPropertyValue<string>(strServiceMethod, string.Empty); }
            set { SetPropertyValue<string>(strServiceMethod, value); }
        }
        private const string strServiceMethod = "ServiceMethod";


        /// <summary>
        /// 设置或获取 SQL 命令
        /// </summary>
        [ExtenderControlProperty]
        [DefaultValue("")]
        public string SqlCommand
        {
            get { return GetPropertyValue<string>(strSqlCommand, string.Empty); }
            set { SetPropertyValue<string>(strSqlCommand, value); }
        }
        private const string strSqlCommand = "SqlCommand";

        /// <summary>
        /// 设置或获取最小匹配字符，既输入后超过多少字符后开始查询
        /// </summary>
        [ExtenderControlProperty]
        [DefaultValue(3)]
        public int MinimumPrefixLength {
            // Defaults to 3 characters typed before a lookup starts.
            get { return GetPropertyValue<int>(strMinimumPrefixLength, 3); }
            set { SetPropertyValue<int>(strMinimumPrefixLength, value); }
        }
        private const string strMinimumPrefixLength = "MinimumPrefixLength";

        /// <summary>
        /// 设置或获取延时多长时间开始查询服务器
        /// </summary>
        [ExtenderControlProperty]
        [DefaultValue(1000)]
        public int CompletionInterval
        {
            get { return GetPropertyValue<int>(strCompletionInterval, 1000); }
            set { SetPropertyValue<int>(strCompletionInterval, value); }
        }
        private const string strCompletionInterval = "CompletionInterval";

        /// <summary>
        /// 设置或获取下拉列表的高度，单位是 item 行数
        /// </summary>
        [ExtenderControlProperty]
        [DefaultValue(10)]
        public int CompletionSetCount
        {
            get { return GetPropertyValue<int>(strCompletionSetCount, 10); }
            set { SetPropertyValue<int>(strCompletionSetCount, value); }
        }
        private const string strCompletionSetCount = "CompletionSetCount";

        /// <summary>
        /// 设置或获取是否启动缓存，如果启动缓存的话表示查询过一次后不再发起请求
        /// </summary>
        [ExtenderControlProperty]
        [DefaultValue(true)]
        public bool EnableCaching
        {
            get { return GetPropertyValue<bool>(strEnableCaching, true); }
            set { SetPropertyValue<bool>(strEnableCaching, value); }
        }
        private const string strEnableCaching = "EnableCaching";

        /// <summary>
        /// 表示是否已经加密
        /// </summary>
        public bool IsEncrypted
        {
            // A missing ViewState entry reads as false.
            get { return (ViewState["Encrypted"] != null) && (bool)ViewState["Encrypted"]; }
            set { ViewState["Encrypted"] = value; }
        }

        /// <summary>
        /// 加密 SqlCommand 使用的密钥，不保存在 ViewState 中
        /// </summary>
        public string EncryptKey
        {
            get
            {
                // The key is held only in a field, so it must be set again on every request before
                // PreRender. An unset key yields an empty string.
                if (strEncryptKey != null) return strEncryptKey;
                return string.Empty;
            }
            set { strEncryptKey = value; }
        }
        private string strEncryptKey;

        /// <summary>
        /// 加密参数，并触发相关的方法
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            // The base PreRender runs first. The encryption that follows must finish before
            // rendering and before view state is saved, so the ciphertext and the flag are what
            // get stored.
            base.OnPreRender(e);
            
            // Only encrypt once per instance of encrypted command string
            // The IsEncrypted flag in viewstate prevents further encryption.
            if (!IsEncrypted)
            {
                // Once IsEncrypted is true, a plain SqlCommand assigned later is sent unencrypted
                // unless IsEncrypted is reset to false.
                SqlCommand = EncryptSqlCommand( SqlCommand, EncryptKey );
                IsEncrypted = true;
            }
        }

        /// <summary>
        /// 加密命令
        /// </summary>
        /// <param name="sqlCommand">要加密的 SQL 命令</param>
        /// <param name="key">加密时使用的密钥</param>
        /// <returns>SQL 命令的密文</returns>
        protected static string EncryptSqlCommand( string sqlCommand, string key )
        {
            // DES here is the class from DORLERO.Core.Security.Cryptography, since
            // System.Security.Cryptography is not imported in this file.
            return DES.EncryptData( sqlCommand, key );
        }

        /// <summary>
        /// 解密命令
        /// </summary>
        /// <param name="encryptedCommand">要解密的 SQL 命令</param>
        /// <param name="key">加密时使用的密钥</param>
        /// <returns>命令的明文</returns>
        public static string DecryptSqlCommand( string encryptedCommand, string key )
        {
            // Public and static so the server method that handles lookups can decrypt without an
            // extender instance. The key must match the EncryptKey used at PreRender.
            return DES.DecryptData( encryptedCommand, key );
        }
    }
} // Namespace
