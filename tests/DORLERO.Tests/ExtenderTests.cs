/*
 * Tests the cascading list's parsing of known category values and its lookup in an XML hierarchy.
 * Also checks that DES-encrypted SQL decrypts through both extenders with the same key and not
 * with another.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Xml;
using DORLERO.Core.Security.Cryptography;
using DORLERO.Web.UI.Controls;
using Xunit;

namespace DORLERO.Tests {
	public class ExtenderTests {
		[Fact]
		public void KnownCategoryValuesAreReadAndQueriedInTheDocument() {
			// The value-less City and the later three-part Country leave only the first pair;
			// StringDictionary keys ignore case, so country finds Country.
			StringDictionary known = CascadingDropDown.ParseKnownCategoryValuesString("Country:FR;City;Country:ES:y;");
			Assert.Equal(1, known.Count);
			Assert.Equal("FR", known["country"]);

			XmlDocument document = new XmlDocument();
			document.LoadXml("<countries><country name='France' value='FR'><city name='Paris'/><city name='Lyon' value='LY'/></country>"
				+ "<country name='Spain'><city name='Madrid'/></country><country name=\"Côte d'Ivoire\"><city name='Abidjan'/></country></countries>");
			string[] hierarchy = { "country" };
			// A city without a value attribute takes its name as its value, and City and city both
			// select the cities.
			Assert.Equal(new[] { "Paris=Paris", "Lyon=LY" }, CascadingDropDown.QuerySimpleCascadingDropDownDocument(document, hierarchy, known, "City")
				.Select(item => item.name + "=" + item.value));
			known["country"] = "Spain";
			Assert.Equal("Madrid", CascadingDropDown.QuerySimpleCascadingDropDownDocument(document, hierarchy, known, "city").Single().value);
			known["country"] = "Côte d'Ivoire";
			Assert.Equal("Abidjan", CascadingDropDown.QuerySimpleCascadingDropDownDocument(document, hierarchy, known, "city").Single().value);

			Assert.Throws<ArgumentNullException>(() => CascadingDropDown.ParseKnownCategoryValuesString(null));
			Assert.Throws<ArgumentNullException>(() => CascadingDropDown.QuerySimpleCascadingDropDownDocument(document, hierarchy, known, null));
		}

		[Theory]
		[InlineData("key")]
		[InlineData(null)]
		public void EncryptedSqlComesBackOnlyWithItsKey(string key) {
			string sql = "SELECT Name FROM City WHERE Country = ?";
			string encrypted = DES.EncryptData(sql, key);
			Assert.NotEqual(sql, encrypted);
			Assert.Equal(sql, CascadingDropDown.DecryptSqlCommand(encrypted, key));
			Assert.Equal(sql, AutoSuggestExtender.DecryptSqlCommand(encrypted, key));
			string other;
			// A wrong key either breaks the padding and throws or gives other text; both count as
			// not getting the SQL back.
			try {
				other = DES.DecryptData(encrypted, key + "x");
			} catch (System.Security.Cryptography.CryptographicException) {
				other = null;
			}
			Assert.NotEqual(sql, other);
		}
	}
}
