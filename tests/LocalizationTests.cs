/*
 * Checks that the en-US language file beside the test assembly translates a key and attribute to
 * its English text.
 */
using System;
using System.IO;
using Localization;
using Xunit;

namespace NorvaNo.Tests
{
    public class LocalizationTests
    {
        [Fact]
        public void ShippedDictionaryTranslatesKeysToTheirEnglishTexts()
        {
            LanguageDictionary dictionary = new LanguageDictionary(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Languages", "en-US.xml"));

            Assert.Equal("Save configuration", dictionary.Translate<string>("MessageBox.SaveRequest.Title", "Content"));
            Assert.Equal("Report", dictionary.Translate<string>("Reports.List.Report", "Text"));
            // The key exists but lacks a Content text, so Translate gives null rather than
            // throwing.
            Assert.Null(dictionary.Translate<string>("Reports.List.Report", "Content"));
        }
    }
}
