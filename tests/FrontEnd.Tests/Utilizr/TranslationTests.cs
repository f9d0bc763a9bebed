using global::Utilizr.Globalisation;
using Xunit;

namespace FrontEnd.Tests.Utilizr
{
    /// <summary>
    /// Changing the language is process-wide, so this class shares the non-parallel collection.
    /// </summary>
    [Collection(UtilizrGlobals.Name)]
    public class TranslationTests
    {
        [Fact]
        public void LooksUpCurrentLanguageThenFallbackThenKey()
        {
            L.AddCustomTranslation("T_GREETING {0}", "en", "Hello {0}");
            L.AddCustomTranslation("T_GREETING {0}", "de", "Hallo {0}");
            L.AddCustomTranslation("T_ONLY_EN", "en", "English only");
            try
            {
                // "de-AT" has no entries of its own, so "de" is used. T_ONLY_EN has no "de" entry,
                // so it falls back to "en".
                L.SetLanguage("de-AT");   // falls back to "de", then "en"

                Assert.Equal("Hallo Ann", L._("T_GREETING {0}", "Ann"));
                Assert.Equal("English only", L._("T_ONLY_EN"));
                // A key with no entry is returned as itself, formatted with the arguments.
                Assert.Equal("Untranslated 5", L._("Untranslated {0}", 5));
            }
            finally
            {
                L.SetLanguage("en");
            }
        }

        [Fact]
        public void TranslatableFollowsLanguageChangesAndPlurals()
        {
            L.AddCustomTranslation("T_TITLE", "fr", "Titre");
            var title = L._I("T_TITLE");
            int count = 1;
            // The count is read through a lambda each time Translation is read, so changing count
            // later changes the chosen form.
            var files = L._IP("{0} file", "{0} files", () => count, () => L.Args(count));
            bool raised = false;
            void OnChanged(object s, System.EventArgs e) => raised = true;
            L.LocaleChanged += OnChanged;
            try
            {
                L.SetLanguage("en");
                // There is no "en" entry for T_TITLE, so the key itself comes back.
                Assert.Equal("T_TITLE", title.Translation);

                L.SetLanguage("fr");
                Assert.True(raised);
                Assert.Equal("Titre", title.Translation);
                // The plural keys have no translations, so the singular or plural key is formatted
                // with the count.
                Assert.Equal("1 file", files.Translation);
                count = 4;
                Assert.Equal("4 files", files.Translation);
            }
            finally
            {
                // The handler is removed so that language changes made in later tests do not write
                // to this closure.
                L.LocaleChanged -= OnChanged;
                L.SetLanguage("en");
            }
        }
    }
}
