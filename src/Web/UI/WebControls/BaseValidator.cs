/*
 * Server-side ASP.NET validators that each check one input control on postback.
 * BaseValidator.ControlPropertiesValid resolves ControlToValidate and keeps it in a typed field
 * (TextBox, CheckBoxList or FileUpload), and each subclass's EvaluateIsValid reads the field for
 * the control type it expects. The text-based validators match TxtBox.Text against a regular
 * expression, and for dates, times and card numbers they also check the parsed parts numerically.
 * DateBaseValidator holds the separator and the range and calendar helpers shared by the date
 * formats. FileTypeValidator and FileRequiredFieldValidator work on a FileUpload instead, and the
 * latter also reads a RadioButtonList that it resolves itself.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;
using System;
using System.Web.UI.Design;
using System.Text.RegularExpressions;

using System.Web.UI.HtmlControls;
using System.Security.Permissions;

namespace DORLERO.Web.UI.WebControls
{
    public class BaseValidator : CustomValidator
    {
        /// <summary>
        /// Set by ControlPropertiesValid when ControlToValidate names a TextBox; every text-based
        /// EvaluateIsValid below reads its Text.
        /// </summary>
        protected TextBox TxtBox;
        protected CheckBoxList ChkBoxList;
        /// <summary>
        /// Set when the validated control is a FileUpload; FileTypeValidator reads it, and
        /// FileRequiredFieldValidator assigns it through its own override.
        /// </summary>
        protected FileUpload File;
        // 添加服务器端验证函数
        protected override bool ControlPropertiesValid()
        {
            // FindControl searches this validator's naming container, so ControlToValidate must be
            // an ID in the same container; a control of any type other than the three below makes
            // the properties invalid.
            Control c = FindControl(ControlToValidate);
            if (c != null)
            {
                // The type tests run in the order TextBox, CheckBoxList, FileUpload, and only the
                // first matching field is assigned on each call.
                if (c is TextBox)
                {
                    TxtBox = (TextBox)c;
                    return true;
                }
                else if (c is CheckBoxList)
                {
                    ChkBoxList = (CheckBoxList)c;
                    return true;
                }
                else if (c is FileUpload)
                {
                    File = (FileUpload)c;
                    return true;
                }
                return false;
            }
            return false;//如果获取不到控件,则返回失败
        }
    }

    /// <summary>
    /// 验证CheckBoxList
    /// </summary>
    public class CheckBoxListValidator : BaseValidator
    {
        // 添加服务器端验证函数
        protected override bool EvaluateIsValid()
        {
            return true;
        }
    }

    /// <summary>
    /// Shared base for the three date validators and TimeValidator, holding the date separator and
    /// the integer range and calendar checks they call.
    /// </summary>
    public class DateBaseValidator : BaseValidator
    {
        /// <summary>
        /// 获取或设置目标控件的分隔符
        /// </summary>
        [
        Bindable(true),
        Description("DateBaseValidator_DateSeparator"),
        Category("Behavior"),
        DefaultValue("/")
        ]
        public string DateSeparator
        {
            get
            {
                // The separator is kept in view state so a value set in code survives postbacks;
                // when nothing was stored, the default slash is used.
                string strDateSeparator = (string)ViewState["DateSeparator"];
                return strDateSeparator == null ? "/" : strDateSeparator;
            }
            set
            {
                ViewState["DateSeparator"] = value;
            }
        }

        /// <summary>
        /// 检查日期
        /// </summary>
        protected bool checkdate(Regex regexp, string wrkstr)
        {
            // The regex passed in must define named groups month, day and year; each caller
            // compiles it with ECMAScript, so the groups hold only ASCII digits and at most four
            // of them, which Convert.ToInt32 can always parse.
            Match found = regexp.Match(wrkstr);
            if (found.Success == true)
            {
                int month = Convert.ToInt32(found.Groups["month"].Value);
                int day = Convert.ToInt32(found.Groups["day"].Value);
                int year = Convert.ToInt32(found.Groups["year"].Value);
                bool monthok = checkrange(month, 1, 12);
                bool yearok = checkrange(year, 0, 9999);
                // The && chain evaluates checkday only after month and year pass; for example
                // 2/29/2001 gives month 2 and year 2001, and checkday then allows only 28 days, so
                // the date fails.
                return (monthok && yearok && (checkday(year, month, day)));
            }
            return false;
        }

        /// <summary>
        /// 检查天数
        /// </summary>
        protected bool checkday(int xYear, int xMonth, int xDay)
        {
            // Months not listed in the switch keep 31 days.
            int days = 31;
            switch (xMonth)
            {
                case 4:
                case 6:
                case 9:
                case 11:
                    {
                        days = 30;
                        break;
                    }
                case 2:
                    {
                        // Gregorian leap rule: divisible by 4 but not by 100, or divisible by 400,
                        // so 2000 gives February 29 days and 1900 gives 28.
                        bool flag = ((((xYear % 4) == 0) && ((xYear % 100) != 0)) || ((xYear % 400) == 0));
                        days = flag ? 29 : 28;
                        break;
                    }
            }
            return checkrange(xDay, 1, days);
        }

        /// <summary>
        /// 检查合法范围
        /// </summary>
        protected bool checkrange(int wrkint, int min, int max)
        {
            // Inclusive at both ends: checkrange(12, 1, 12) is true and checkrange(0, 1, 12) is
            // false.
            return ((wrkint >= min) && (wrkint <= max));
        }
    }
	/// <summary>
    /// 验证美国格式日期
    /// </summary>
    [
    DefaultProperty("ControlToValidate"),
    ToolboxData("<{0}:USDateValidator runat=server></{0}:USDateValidator>")
    ]
    public class USDateValidator : DateBaseValidator
    {
        // 添加服务器端验证函数
        protected override bool EvaluateIsValid()
        {
            String Str;
            Str = TxtBox.Text;
            if (string.IsNullOrEmpty(Str)) //如果为空,直接返回真
            {
                return true;
            }
            // An optional trailing time of the form h:m or h:m:s is allowed, but its values are not
            // range-checked.
            Regex regexp = new Regex(@"^(?<month>\d{1,2})" + Regex.Escape(DateSeparator) + @"(?<day>\d{1,2})" + Regex.Escape(DateSeparator) + @"(?<year>\d{1,4})(\s\d{1,2}:\d{1,2}(:\d{1,2})?)?\s*$", RegexOptions.ECMAScript);
            // checkdate then verifies month, year and day count; for example 4/31/2024 matches the
            // pattern but fails because April has 30 days.
            return checkdate(regexp, Str);
        }
    }

    /// <summary>
    /// 验证yyyy/mm/dd格式日期
    /// </summary>
    [
    ToolboxData("<{0}:DateValidator runat=server></{0}:DateValidator>"),
    DefaultProperty("ControlToValidate")
    ]
    public class DateValidator : DateBaseValidator
    {
        // 添加服务器端验证函数
        protected override bool EvaluateIsValid()
        {
            String Str;
            Str = TxtBox.Text;
            if (string.IsNullOrEmpty(Str)) //如果为空,直接返回真
            {
                return true;
            }
            // The year comes first here, as in 2024/02/29 with the default separator; Regex.Escape
            // makes a separator such as a dot match literally, and the same optional trailing time
            // as in the other date formats is accepted without checks.
            Regex regexp = new Regex(@"^(?<year>\d{1,4})" + Regex.Escape(DateSeparator) + @"(?<month>\d{1,2})" + Regex.Escape(DateSeparator) + @"(?<day>\d{1,2})(\s\d{1,2}:\d{1,2}(:\d{1,2})?)?\s*$", RegexOptions.ECMAScript);
            return checkdate(regexp, Str);
        }
    }

    /// <summary>
    /// 验证欧洲格式日期
    /// </summary>
    [
    DefaultProperty("ControlToValidate"),
    ToolboxData("<{0}:EuroDateValidator runat=server></{0}:EuroDateValidator>")
    ]
    public class EuroDateValidator : DateBaseValidator
    {
        // 添加服务器端验证函数
        protected override bool EvaluateIsValid()
        {
            String Str;
            Str = TxtBox.Text;
            if (string.IsNullOrEmpty(Str)) //如果为空,直接返回真
            {
                return true;
            }
            // The day comes first, as in 31/12/2023; because the groups are named, checkdate reads
            // them the same way whatever their order.
            Regex regexp = new Regex(@"^(?<day>\d{1,2})" + Regex.Escape(DateSeparator) + @"(?<month>\d{1,2})" + Regex.Escape(DateSeparator) + @"(?<year>\d{1,4})(\s\d{1,2}:\d{1,2}(:\d{1,2})?)?\s*$", RegexOptions.ECMAScript);
            return checkdate(regexp, Str);
        }
    }
    
    /// <summary>
    /// 验证时间
    /// </summary>
    [
    DefaultProperty("ControlToValidate"),
    ToolboxData("<{0}:TimeValidator runat=server></{0}:TimeValidator>")
    ]
    public class TimeValidator : DateBaseValidator
    {
        // 添加服务器端验证函数
        protected override bool EvaluateIsValid()
        {
            String Str;
            Str = TxtBox.Text;
            if (string.IsNullOrEmpty(Str)) //如果为空,直接返回真
            {
                return true;
            }
            // Tries h:m:s first and falls back to h:m; DateSeparator plays no part, and nothing
            // may come before or after the time, so 23:59:59 and 7:5 pass while 24:00 fails the
            // hour range.
            Regex regexp = new Regex(@"(^(?<hour>\d{1,2}):(?<mins>\d{1,2}):(?<sec>\d{1,2})$)", RegexOptions.ECMAScript);
            Match found = regexp.Match(Str);
            if (found.Success == true)
            {
                int hour = Convert.ToInt32(found.Groups["hour"].Value);
                int mins = Convert.ToInt32(found.Groups["mins"].Value);
                int sec = Convert.ToInt32(found.Groups["sec"].Value);
                // Hours must be 0 to 23 and minutes and seconds 0 to 59, each inclusive.
                bool hourok = checkrange(hour, 0, 23);
                bool minsok = checkrange(mins, 0, 59);
                bool secok = checkrange(sec, 0, 59);
                return (hourok && minsok && secok);
            }
            else
            {
                regexp = new Regex(@"^(?<hour>\d{1,2}):(?<mins>\d{1,2})$", RegexOptions.ECMAScript);
                found = regexp.Match(Str);
                if (found.Success == true)
                {
                     int hour = Convert.ToInt32(found.Groups["hour"].Value);
                     int mins = Convert.ToInt32(found.Groups["mins"].Value);
                     bool hourok = checkrange(hour, 0, 23);
                     bool minsok = checkrange(mins, 0, 59);
                     return (hourok && minsok);

                }
                else
                {
                    return false;
                }
            }
        }
    }

    /// <summary>
    /// 验证美国电话格式
    /// </summary>
    [
    DefaultProperty("ControlToValidate"),
    ToolboxData("<{0}:USPhoneValidator runat=server></{0}:USPhoneValidator>")
    ]
    public class USPhoneValidator : BaseValidator
    {
        // 添加服务器端验证函数
        protected override bool EvaluateIsValid()
        {
            String Str;

            Str = TxtBox.Text;

            //验证美国电话格式
            Regex regexp = new Regex(@"^(([1-9]\d{2}(-| )))[1-9]\d{2}(-| )\d{4}$");

            if (string.IsNullOrEmpty(Str)) //如果为空,直接返回真
            {
                return true;
            }
            // Three digit groups of 3, 3 and 4, the first two not starting with 0, joined by a
            // dash or a space: 212-555-1234 and 212 555 1234 pass, (212) 555-1234 does not;
            // without ECMAScript, \d also accepts non-ASCII decimal digits.
            return regexp.IsMatch(Str);
        }
    }

    /// <summary>
    /// 验证美国邮政编码
    /// </summary>
    [
    DefaultProperty("ControlToValidate"),
    ToolboxData("<{0}:USZipCodeValidator runat=server></{0}:USZipCodeValidator>")
    ]
    public class USZipCodeValidator : BaseValidator
    {
        // 添加服务器端验证函数
        protected override bool EvaluateIsValid()
        {
            String Str;

            Str = TxtBox.Text;

            // Five digits with an optional four-digit suffix after a dash or a space, so 12345 and
            // 12345-6789 pass and 1234 does not.
            Regex regexp = new Regex(@"^\d{5}((-| )\d{4})?$");

            if (string.IsNullOrEmpty(Str)) //如果为空,直接返回真
            {
                return true;
            }
            return regexp.IsMatch(Str);
        }
    }

    /// <summary>
    /// 验证美国社会安全保险号
    /// </summary>
    [
    DefaultProperty("ControlToValidate"),
    ToolboxData("<{0}:USSSNValidator runat=server></{0}:USSSNValidator>")
    ]
    public class USSSNValidator : BaseValidator
    {
        // 添加服务器端验证函数
        protected override bool EvaluateIsValid()
        {
            String Str;

            Str = TxtBox.Text;
            if (string.IsNullOrEmpty(Str)) //如果为空,直接返回真
            {
                return true;
            }
            if (Str.Length != 11)
            {
                return false;
            }
            // Together with the length of 11, the anchored pattern requires groups of 3, 2 and 4
            // digits with one separator between each, as in 123-45-6789; \s lets any single
            // whitespace character serve as a separator.
            Regex regexp = new Regex(@"^\d{3}(-|\s)\d{2}(-|\s)\d{4}$");
            return regexp.IsMatch(Str);
        }
    }

    /// <summary>
    /// 验证信用卡
    /// </summary>
    [
    DefaultProperty("ControlToValidate"),
    ToolboxData("<{0}:CreditCardValidator runat=server></{0}:CreditCardValidator>")
    ]
    public class CreditCardValidator : BaseValidator
    {
        // 添加服务器端验证函数
        protected override bool EvaluateIsValid()
        {
            String Str;

            Str = TxtBox.Text;

            //以下是Luhn算法

            bool alt = true;

            int total = 0;

            if (string.IsNullOrEmpty(Str)) //如果为空,直接返回真
            {
                return true;
            }

            // Dashes and spaces are removed first, so 4111-1111-1111-1111 and 4111 1111 1111 1111
            // are checked as the same 16 digits.
            Str = Str.Replace("-", "");

            Str = Str.Replace(" ", "");

            // The whole stripped string must be 13 to 16 digits 0 to 9, since every character goes
            // into the sum.
            Regex regexp = new Regex(@"^\d{13,16}$", RegexOptions.ECMAScript);


            Match found = regexp.Match(Str);

            if (found.Success == true)
            {

                // alt starts true for an even length and false for an odd one, so doubling always
                // falls on every second digit counting left from the last digit, whatever the
                // length.
                if (Str.Length % 2 == 0)
                {
                    alt = true;
                }
                else
                {
                    alt = false;
                }
                for (int iCount = 0; iCount < Str.Length; iCount++)
                {
                    // The ECMAScript pattern above ensures each character is 0 to 9, so
                    // subtracting '0' gives the digit's value.
                    int wrkInt = Str[iCount] - '0';

                    if (alt == true)
                    {
                        wrkInt *= 2;

                        total += wrkInt % 10;

                        // A doubled digit of 10 or more contributes its digit sum: 7 doubles to
                        // 14, which adds 4 in the % 10 step and 1 here, 5 in total; a doubled
                        // digit is at most 18, so the tens digit is never more than 1.
                        if (((double)wrkInt / 10) >= 1)
                        {
                            total += 1;
                        }

                        alt = false;

                        continue;
                    }

                    total += wrkInt;
                    alt = true;
                }
                // Example: 4111111111111111 doubles the 4 and seven 1s (8 + 14) and adds eight
                // undoubled 1s (8), giving a total of 30, so it passes.
                return ((total % 10) == 0);

            }
            return false;
        }
    }

    /// <summary>
    /// 验证Email地址
    /// </summary>
    [
    DefaultProperty("ControlToValidate"),
    ToolboxData("<{0}:EmailValidator runat=server></{0}:EmailValidator>")
    ]
    public class EmailValidator : BaseValidator
    {
        // 添加服务器端验证函数
        protected override bool EvaluateIsValid()
        {
            String Str;

            Str = TxtBox.Text;

            // 验证邮件地址

             Regex regexp = new Regex(@"^\w+([-+.]\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*$");


             if (string.IsNullOrEmpty(Str)) //如果为空,直接返回真
             {
                 return true;
             }


             return regexp.IsMatch(Str);
        }
    }

    /// <summary>
    /// 验证globally unique identifiers (GUIDs)
    /// </summary>
    [
    DefaultProperty("ControlToValidate"),
    ToolboxData("<{0}:GUIDValidator runat=server></{0}:GUIDValidator>")
    ]
    public class GUIDValidator : BaseValidator
    {
        // 添加服务器端验证函数
        protected override bool EvaluateIsValid()
        {
            String Str;

            Str = TxtBox.Text;
            if (string.IsNullOrEmpty(Str)) //如果为空,直接返回真
            {
                return true;
            }
            if (Str.Length != 36)
            {
                return false;
            }
            // The pattern is not anchored, but it matches exactly 36 characters and the length is
            // already fixed at 36, so any match covers the whole string; the braced form has 38
            // characters and fails the length test.
            Regex regexp = new Regex(@"[a-fA-F\d]{8}-[a-fA-F\d]{4}-[a-fA-F\d]{4}-[a-fA-F\d]{4}-[a-fA-F\d]{12}");

            return regexp.IsMatch(Str);
        }

    }

    /// <summary>
    /// 数字
    /// </summary>
    [
    DefaultProperty("ControlToValidate"),
    ToolboxData("<{0}:NumberValidator runat=server></{0}:NumberValidator>")
    ]
    public class NumberValidator : BaseValidator
    {
        // 添加服务器端验证函数
        protected override bool EvaluateIsValid()
        {
            // Trimming before the empty check makes input of only spaces count as empty.
            string strValue = TxtBox.Text.Trim();
            if (string.IsNullOrEmpty(strValue)) //如果为空,直接返回真
            {
                return true;
            }
            double dValue;
            // The single-argument double.TryParse uses the current culture and allows a sign,
            // decimal point, exponent and thousands separators, so 1,000, -2.5 and 1e5 all pass.
            return double.TryParse(strValue, out dValue);
        }
    }
    /// <summary>
    /// 整数
    /// </summary>
    [
    DefaultProperty("ControlToValidate"),
    ToolboxData("<{0}:IntegerValidator runat=server></{0}:IntegerValidator>")
    ]
    public class IntegerValidator : BaseValidator
    {
        // 添加服务器端验证函数
        protected override bool EvaluateIsValid()
        {
            string strValue = TxtBox.Text.Trim();
            if (string.IsNullOrEmpty(strValue)) //如果为空,直接返回真
            {
                return true;
            }

            // An optional sign followed by digits, with no limit on length; without ECMAScript, \d
            // also matches non-ASCII decimal digits.
            Regex regexp = new Regex(@"^[-+]?\d+$");
            
            return regexp.IsMatch(strValue);
        }
    }
    /// <summary>
    /// 定制最大和最小值
    /// </summary>
    [
    DefaultProperty("ControlToValidate"),
    ToolboxData("<{0}:RangeValidator runat=server></{0}:RangeValidator>")
    ]
    public class RangeValidator : BaseValidator
    {

        /// <summary>
        /// 设置最小值
        /// </summary>
        private int? _intMinValue;


        /// <summary>
        /// Both bounds are nullable, and a null bound skips that side of the check; they are held
        /// in plain fields rather than in view state.
        /// </summary>
        private int? _intMaxValue;

        public int? MinimumValue
        {
            get { return _intMinValue; }
            set { _intMinValue = value; }
        }
        public int? MaximumValue
        {
            get { return _intMaxValue; }
            set { _intMaxValue = value; }
        }
        // 添加服务器端验证函数
        protected override bool EvaluateIsValid()
        {
            String Str;

            Str = TxtBox.Text.Trim();
            if (string.IsNullOrEmpty(Str)) //如果为空,直接返回真
            {
                return true;
            }

            double dValue;

            // The text is parsed as a double and compared inclusively with the int bounds: with
            // MinimumValue 1 and MaximumValue 10, 1 and 10 pass, while 10.5 and abc fail.
            if (double.TryParse(Str,out dValue))
            {

                if (MinimumValue != null)
                {
                    if (dValue < (int)MinimumValue)
                    {
                        
                        return false;
                    }
                }

                if (MaximumValue != null)
                {
                    if (dValue > (int)MaximumValue)
                    {
                        return false;
                    }
                }
                

                return true;

            }
            return false;
        }
    }

    /// <summary>
    /// 验证上传文件类型
    /// </summary>
    [
    DefaultProperty("ControlToValidate"),
    ToolboxData("<{0}:FileTypeValidator runat=server></{0}:FileTypeValidator>")
    ]
    public class FileTypeValidator : BaseValidator
    {
        /// <summary>
        /// 获取或设置允许上传文件后缀名的属性
        /// </summary>
        public string AllowFileTypes
        {
            get { return strAllowFileTypes; }
            set { strAllowFileTypes = value; }
        }

        /// <summary>
        /// 获取或设置禁止上传文件后缀名的属性
        /// </summary>
        public string ProhibitedFileTypes
        {
            get { return strProhibitedFileTypes; }
            set { strProhibitedFileTypes = value; }
        }
        /// <summary>
        /// 允许上传文件的类型列表，多个类型之间以逗号分隔
        /// </summary>
        private string strAllowFileTypes = string.Empty;

        /// <summary>
        /// 禁止上传文件类型列表，多个类型之间以逗号分隔
        /// </summary>
        private string  strProhibitedFileTypes = string.Empty;

        /// <summary>
        /// 页面设置的错误信息，不含文件名
        /// </summary>
        private string strErrorMessage;

        /// <summary>
        /// For the base save, ErrorMessage is swapped back to the page-set text and then restored,
        /// so view state stores the text without the file name while this request still renders the
        /// name; until EvaluateIsValid first runs, strErrorMessage is null and the plain save is
        /// used.
        /// </summary>
        protected override object SaveViewState()
        {
            if (strErrorMessage == null)
                return base.SaveViewState();
            string strMessage = this.ErrorMessage;
            this.ErrorMessage = strErrorMessage;
            object objState = base.SaveViewState();
            this.ErrorMessage = strMessage;
            return objState;
        }

        // 添加服务器端验证函数
        protected override bool EvaluateIsValid()
        {
            // Only the File field from ControlPropertiesValid is read, so ControlToValidate must
            // name a FileUpload.
            if (!File.HasFile)
            {
                return true;
            }

            //获取上传文件名
            string strTempFileName = File.FileName;

            // ErrorMessage is the message as the page set it followed by the HTML-encoded name of this upload;
            // SaveViewState keeps the name out of view state.
            if (strErrorMessage == null) strErrorMessage = this.ErrorMessage;
            // The name is appended whether or not validation then fails, and because
            // strErrorMessage keeps the first message seen, repeated calls do not stack names.
            this.ErrorMessage = strErrorMessage + HttpUtility.HtmlEncode(strTempFileName);
            // The extension is the text after the last dot, taken only when that dot is not the
            // first character: photo.tar.gz gives gz, while .htaccess and README give an empty
            // extension.
            string strExtName = (strTempFileName.LastIndexOf(".") > 0 ? strTempFileName.Substring(strTempFileName.LastIndexOf(".") + 1) : string.Empty);

            //验证禁止上传文件的类型
            string[] arrFileTypes;
            // Prohibited types are checked first, so a type in both lists is rejected; entries are
            // written without the dot and compared case-insensitively but not trimmed, so a list
            // written as jpg, png holds its second entry with a leading space.
            arrFileTypes = strProhibitedFileTypes.Split(',');
            foreach (string strTempValue in arrFileTypes)
            {
                if (string.Compare(strTempValue, strExtName, true) == 0)
                    return false;
            }

            //验证允许上传文件的类型
            arrFileTypes = strAllowFileTypes.Split(',');
            // Splitting the default empty string gives one empty entry, which matches only an
            // empty extension; an empty ProhibitedFileTypes already rejects that case, so an
            // upload passes only when its extension is listed here, for example Photo.JPG with
            // jpg,png.
            foreach (string strTempValue in arrFileTypes)
            {
                if (string.Compare(strTempValue, strExtName, true) == 0)
                    return true;
            }
            return false;
        }
    }

    /// <summary>
    /// 验证上传文件不为空，并且类型有其他一样预先设定的Radio Button List有一样选项
    /// </summary>
    [
    DefaultProperty("ControlToValidate"),
    ToolboxData("<{0}:FileRequiredFieldValidator runat=server></{0}:FileRequiredFieldValidator>")
    ]
    public class FileRequiredFieldValidator : BaseValidator
    {
        /// <summary>
        /// 单选按钮列表控件的ID
        /// </summary>
        private string strFileRadioButtonListControl = string.Empty;

        /// <summary>
        /// Resolved from FileRadioButtonListControl in ControlPropertiesValid; EvaluateIsValid
        /// reads its first two items.
        /// </summary>
        private RadioButtonList Radio;

        /// <summary>
        /// The TypeConverter lets the designer offer control IDs from the page for this property.
        /// </summary>
        [TypeConverter(typeof(ValidatedControlConverter))]
        [Themeable(false)]
        public string FileRadioButtonListControl
        {
            get { return strFileRadioButtonListControl; }
            set { strFileRadioButtonListControl = value; }
        }

        /// <summary>
        /// 添加服务器端验证函数
        /// 验证上传文件不为空
        /// </summary>
        protected override bool EvaluateIsValid()
        {

            // Selecting the first or second radio item makes the upload optional, and otherwise a
            // posted file is required; both items are indexed directly, so the list needs at least
            // two.
            if (Radio.Items[0].Selected || Radio.Items[1].Selected)
            {
                return true;
            }
            else
            {
                if (File.HasFile)
                {
                    return true;
                }
                else
                {
                    return false;
                }
                
            }
        }
        /// <summary>
        /// 添加服务器端验证函数
        /// </summary>
        protected override bool ControlPropertiesValid()
        {
            // Replaces the base resolution entirely: both IDs are looked up in this validator's
            // naming container, and the properties are valid only when the first is a
            // RadioButtonList and ControlToValidate is a FileUpload. TxtBox is never set here.
            Control c = this.FindControl(FileRadioButtonListControl);
            if (c != null && c is RadioButtonList)
            {
               Radio = (RadioButtonList)c;
            }
            else
            {
                return false;
            }
            c = this.FindControl(ControlToValidate);
            if (c != null && c is FileUpload)
            {
                File = (FileUpload)c;
            }
            else
            {
                return false;
            }
            return true;
        }
    }
}
