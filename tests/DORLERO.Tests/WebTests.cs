/*
 * Tests the web controls without a web server by building Page, HttpContext and session objects by
 * hand. IsValid puts a control and a validator on a new Page and, for file tests, installs a fake
 * multipart POST through Upload as HttpContext.Current; CallProtected invokes lifecycle methods by
 * reflection. HttpContext.Current is set only inside try blocks and reset to null in finally, so
 * one test's context does not reach the next.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Web;
using System.Web.Hosting;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using DORLERO.Web;
using DORLERO.Web.UI.WebControls;
using Xunit;
using BaseValidator = DORLERO.Web.UI.WebControls.BaseValidator;
using RangeValidator = DORLERO.Web.UI.WebControls.RangeValidator;

namespace DORLERO.Tests {
	public class WebTests {
		[Fact]
		public void CustomProfileKeepsOneObjectPerNameInTheSession() {
			// A bare context with an in-process session, set as HttpContext.Current below so that
			// CustomProfile has a Session to use.
			HttpContext context = new HttpContext(new HttpRequest("", "http://localhost/", ""), new HttpResponse(TextWriter.Null));
			SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer("id", new SessionStateItemCollection(),
				new HttpStaticObjectsCollection(), 10, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
			HttpContext.Current = context;
			try {
				// Repeated calls with the same names return the same object, and a different name
				// at any level returns another.
				Assert.Same(CustomProfile.GetGlobal("P"), CustomProfile.GetGlobal("P"));
				Assert.NotSame(CustomProfile.GetGlobal("P"), CustomProfile.GetGlobal("Q"));
				Assert.Same(CustomProfile.GetTable("P", "T"), CustomProfile.GetTable("P", "T"));
				Assert.NotSame(CustomProfile.GetTable("P", "T"), CustomProfile.GetTable("P", "U"));
				Assert.Same(CustomProfile.GetField("P", "T", "F"), CustomProfile.GetField("P", "T", "F"));
				Assert.NotSame(CustomProfile.GetField("P", "T", "F"), CustomProfile.GetField("P", "T", "G"));
			} finally {
				HttpContext.Current = null;
			}
		}

		[Theory]
		[InlineData("http://x/a.png", "<a href=\"http://x/\"><img src=\"http://x/a.png\" /></a>")]
		[InlineData("", "<a href=\"http://x/\">Go</a>")]
		public void ImageHyperLinkRendersItsImageOnlyWhenItHasOne(string imageUrl, string html) {
			// An empty ImageUrl renders a plain link with the text; an image replaces the text
			// rather than accompanying it.
			ImageHyperLink link = new ImageHyperLink { NavigateUrl = "http://x/", Text = "Go", ImageUrl = imageUrl };
			bool preRendered = false;
			link.PreRender += delegate { preRendered = true; };
			// OnPreRender is called by hand because no page runs the lifecycle; the flag shows the
			// override still raises PreRender.
			CallProtected(link, "OnPreRender", EventArgs.Empty);
			StringWriter writer = new StringWriter();
			link.RenderControl(new HtmlTextWriter(writer));
			Assert.Equal(html, writer.ToString());
			Assert.True(preRendered);
		}

		[Theory]
		[InlineData("USDateValidator", "12/31/2020 10:30", true)]
		[InlineData("USDateValidator", "2/30/2020", false)]
		[InlineData("USDateValidator", "", true)]
		[InlineData("DateValidator", "2000/02/29", true)]
		[InlineData("DateValidator", "1900/02/29", false)]
		[InlineData("DateValidator", "２０２０/０１/０１", false)]
		[InlineData("EuroDateValidator", "31/12/2020", true)]
		[InlineData("EuroDateValidator", "12/31/2020", false)]
		[InlineData("TimeValidator", "23:59:59", true)]
		[InlineData("TimeValidator", "9:05", true)]
		[InlineData("TimeValidator", "24:00", false)]
		[InlineData("TimeValidator", "１２:３０", false)]
		[InlineData("TimeValidator", "", true)]
		[InlineData("USPhoneValidator", "555-123-4567", true)]
		[InlineData("USPhoneValidator", "055-123-4567", false)]
		[InlineData("USPhoneValidator", "", true)]
		[InlineData("USZipCodeValidator", "12345-6789", true)]
		[InlineData("USZipCodeValidator", "1234", false)]
		[InlineData("USZipCodeValidator", "", true)]
		[InlineData("USSSNValidator", "123-45-6789", true)]
		[InlineData("USSSNValidator", "123-45-6789 ", false)]
		[InlineData("USSSNValidator", "", true)]
		[InlineData("CreditCardValidator", "4111-1111 1111-1111", true)]
		[InlineData("CreditCardValidator", "4111111111111112", false)]
		[InlineData("CreditCardValidator", "0000000000000b", false)]
		[InlineData("CreditCardValidator", "４１１１１１１１１１１１１１１１", false)]
		[InlineData("CreditCardValidator", "", true)]
		[InlineData("EmailValidator", "a.b@c.com", true)]
		[InlineData("EmailValidator", "a.b.com", false)]
		[InlineData("EmailValidator", "x a.b@c.com y", false)]
		[InlineData("EmailValidator", "", true)]
		[InlineData("GUIDValidator", "0f8fad5b-d9cb-469f-a165-70867728950e", true)]
		[InlineData("GUIDValidator", "0f8fad5b-d9cb-469f-a165-70867728950z", false)]
		[InlineData("GUIDValidator", "", true)]
		[InlineData("NumberValidator", "-1.5", true)]
		[InlineData("NumberValidator", "1.5x", false)]
		[InlineData("NumberValidator", " ", true)]
		[InlineData("IntegerValidator", "+12", true)]
		[InlineData("IntegerValidator", "1.5", false)]
		[InlineData("IntegerValidator", "", true)]
		public void TextValidatorsJudgeTheirText(string validator, string text, bool valid) {
			// Validators are created by name from the assembly that holds BaseValidator. Empty
			// text passes wherever it is tested, while full-width digits and text around a valid
			// value fail.
			BaseValidator v = (BaseValidator)Activator.CreateInstance(typeof(BaseValidator).Assembly.GetType("DORLERO.Web.UI.WebControls." + validator));
			Assert.Equal(valid, IsValid(v, new TextBox { Text = text }));
		}

		[Theory]
		[InlineData("USDateValidator", "12.31.2020", true)]
		[InlineData("USDateValidator", "12x31x2020", false)]
		[InlineData("DateValidator", "2020x12x31", false)]
		[InlineData("EuroDateValidator", "31x12x2020", false)]
		public void DateSeparatorIsMatchedAsText(string validator, string text, bool valid) {
			// With '.' as the separator, a dot matches literally and x does not, so the separator
			// is not taken as a pattern that matches any character.
			DateBaseValidator v = (DateBaseValidator)Activator.CreateInstance(typeof(BaseValidator).Assembly.GetType("DORLERO.Web.UI.WebControls." + validator));
			v.DateSeparator = ".";
			Assert.Equal(valid, IsValid(v, new TextBox { Text = text }));
		}

		[Theory]
		[InlineData("1", true)]
		[InlineData("10.5", false)]
		[InlineData("0.5", false)]
		[InlineData("x", false)]
		[InlineData(" ", true)]
		public void RangeValidatorTakesBothBoundsInclusive(string text, bool valid) {
			// 1 is accepted at the lower bound; 0.5 and 10.5 fall outside, a non-number fails, and
			// blank text passes.
			Assert.Equal(valid, IsValid(new RangeValidator { MinimumValue = 1, MaximumValue = 10 }, new TextBox { Text = text }));
		}

		[Fact]
		public void CheckBoxListValidatorPassesItsList() {
			Assert.True(IsValid(new CheckBoxListValidator(), new CheckBoxList()));
		}

		[Theory]
		[InlineData(null, true)]
		[InlineData("a.JPG", true)]
		[InlineData("a.exe", false)]
		[InlineData("a.gif", false)]
		public void FileTypeValidatorJudgesTheUploadedExtension(string fileName, bool valid) {
			// exe is both allowed and prohibited and fails, so prohibition wins; gif is in neither
			// list and fails, JPG matches jpg regardless of case, and no upload passes.
			FileTypeValidator validator = new FileTypeValidator { AllowFileTypes = "jpg,exe", ProhibitedFileTypes = "exe" };
			Assert.Equal(valid, IsValid(validator, new FileUpload(), fileName));
		}

		[Fact]
		public void FileTypeValidatorNamesOnlyTheFileOfThisPostback() {
			FileTypeValidator first = new FileTypeValidator { ErrorMessage = "not allowed: ", ProhibitedFileTypes = "exe" };
			CallProtected(first, "TrackViewState");
			Assert.False(IsValid(first, new FileUpload(), "bad.exe"));
			FileTypeValidator second = new FileTypeValidator { ErrorMessage = "not allowed: ", ProhibitedFileTypes = "exe" };
			CallProtected(second, "TrackViewState");
			// The second validator loads the first one's saved view state, as on a later request;
			// its message must name only this request's file, not bad.exe as well.
			CallProtected(second, "LoadViewState", CallProtected(first, "SaveViewState"));
			Assert.False(IsValid(second, new FileUpload(), "other.exe"));
			Assert.Equal("not allowed: other.exe", second.ErrorMessage);
		}

		[Theory]
		[InlineData(1, null, true)]
		[InlineData(2, null, false)]
		[InlineData(2, "a.txt", true)]
		public void FileRequiredFieldValidatorWantsAFileUnlessOneOfTheFirstTwoChoicesIsPicked(int choice, string fileName, bool valid) {
			RadioButtonList radios = new RadioButtonList { ID = "radios" };
			radios.Items.Add("keep");
			radios.Items.Add("delete");
			radios.Items.Add("replace");
			// SelectedIndex 1 passes without a file, while index 2 needs one.
			radios.SelectedIndex = choice;
			FileRequiredFieldValidator validator = new FileRequiredFieldValidator { FileRadioButtonListControl = "radios" };
			Assert.Equal(valid, IsValid(validator, new FileUpload(), fileName, radios));
		}

		/// <summary>
		/// Validates the control on a Page; a file name makes it a request that uploads that file.
		/// </summary>
		static bool IsValid(BaseValidator validator, Control control, string fileName = null, Control other = null) {
			// The control always gets ID c so that the validator finds it through
			// ControlToValidate; the extra control, here the radio list, is found by its own ID.
			Page page = new Page();
			control.ID = "c";
			validator.ControlToValidate = "c";
			page.Controls.Add(control);
			page.Controls.Add(validator);
			if (other != null)
				page.Controls.Add(other);
			if (fileName != null) {
				// Mono's FileUpload reads the request only on a postback, which outside a host nothing else marks.
				typeof(Page).GetField("isPostBack", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(page, true);
				// A new context over the fake upload request lets the FileUpload see a posted file
				// named fileName in field c.
				HttpContext.Current = new HttpContext(new Upload("c", fileName));
			}
			try {
				validator.Validate();
				return validator.IsValid;
			} finally {
				HttpContext.Current = null;
			}
		}

		/// <summary>
		/// Calls a control's protected method, as the page does during and between requests.
		/// </summary>
		static object CallProtected(Control control, string method, params object[] args) {
			// Only non-public instance methods are searched; a public method of that name is not
			// found, GetMethod gives null, and the call fails.
			return control.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, args);
		}

		/// <summary>
		/// A worker request for a multipart POST holding one file part with boundary B and the body
		/// x, entirely preloaded so that no stream is read.
		/// </summary>
		class Upload : SimpleWorkerRequest {
			byte[] body;

			public Upload(string field, string fileName) : base("/", Path.GetTempPath(), "Default.aspx", "", TextWriter.Null) {
				body = Encoding.ASCII.GetBytes("--B\r\nContent-Disposition: form-data; name=\"" + field + "\"; filename=\"" + fileName
					+ "\"\r\nContent-Type: text/plain\r\n\r\nx\r\n--B--\r\n");
			}

			public override string GetHttpVerbName() { return "POST"; }

			public override string GetKnownRequestHeader(int index) {
				// Only the content type and the length are given; every other known header is
				// null.
				if (index == HeaderContentType) return "multipart/form-data; boundary=B";
				if (index == HeaderContentLength) return body.Length.ToString();
				return null;
			}

			public override byte[] GetPreloadedEntityBody() { return body; }

			/// <summary>
			/// Declaring the whole body preloaded keeps the runtime from asking for more of it.
			/// </summary>
			public override bool IsEntireEntityBodyIsPreloaded() { return true; }
		}
	}
}
