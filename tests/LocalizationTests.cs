/*
 * Checks Localization against its shipped data and against files written beside the library: the
 * language list, flag lookup, fallback for unknown input and the LanguageChanged event. Each test
 * builds its own Localization. The last test renames the shipped Localization folder and restores
 * it in finally, because ShippedDataLoads expects that shipped data.
 */
using System.Collections.Generic;
using System.IO;
using Cognex.LocalizationClass;
using Xunit;

namespace Tests
{
    // The tests run one at a time (xunit.runner.json), so the test that moves the shipped
    // Localization folder aside never overlaps the others.
    public class LocalizationTests
    {
        /// <summary>
        /// Folder of the loaded Localization assembly, which holds the shipped Localization folder
        /// and receives the files written by the last test.
        /// </summary>
        private static readonly string LibraryDir = Path.GetDirectoryName(typeof(Localization).Assembly.Location);

        [Fact]
        public void ShippedDataLoads()
        {
            var localization = new Localization();

            // Assert.Equal compares the sequences element by element, so the order matters.
            Assert.Equal(new[] { "English", "German" }, localization.SupportedLanguages());
            Assert.NotNull(localization.Flag("German"));
            Assert.Equal("Öffnen", localization.Localized("German", "Open"));
        }

        [Fact]
        public void UnknownLanguageOrTextComesBackUnchanged()
        {
            var localization = new Localization();

            // An unknown language or an unknown key returns the input text unchanged, while Flag
            // returns null instead.
            Assert.Equal("Open", localization.Localized("Klingon", "Open"));
            Assert.Equal("Nothing", localization.Localized("German", "Nothing"));
            Assert.Null(localization.Flag("Klingon"));
        }

        [Fact]
        public void SettingTheLanguageRaisesTheEventEveryTime()
        {
            var localization = new Localization();
            var seen = new List<string>();
            localization.LanguageChanged += (sender, e) => seen.Add(localization.CurrentLocalizationAbbreviation);

            localization.CurrentLocalization = "German";
            localization.CurrentLocalization = "German";
            localization.CurrentLocalization = "Klingon";

            // Setting the same value twice raises the event twice. An unlisted name still raises
            // it, with the abbreviation left as the name itself.
            Assert.Equal(new[] { "de", "de", "Klingon" }, seen);
        }

        [Fact]
        public void FilesBesideTheLibraryLoadWithoutTheFolder()
        {
            string folder = Path.Combine(LibraryDir, "Localization");
            string aside = folder + ".aside";
            string[] written = { "SupportedLanguages.xml", "xx.xml", "xx.png", "yy.xml" };
            // With the folder moved, the library has to read the files written next to the
            // assembly.
            Directory.Move(folder, aside);
            try
            {
                File.WriteAllText(Path.Combine(LibraryDir, "SupportedLanguages.xml"),
                    "<Languages><language name=\"Complete\" file=\"xx.xml\" icon=\"xx.png\" />" +
                    "<language name=\"NoFlag\" file=\"yy.xml\" icon=\"yy.png\" /></Languages>");
                File.WriteAllText(Path.Combine(LibraryDir, "xx.xml"), "<Language><Localized name=\"Open\" value=\"Auf\" /></Language>");
                // Copies a real PNG from the moved folder so that the flag loads as an image.
                File.Copy(Path.Combine(aside, "de.png"), Path.Combine(LibraryDir, "xx.png"));
                File.WriteAllText(Path.Combine(LibraryDir, "yy.xml"), "<Language />");

                var localization = new Localization();

                Assert.Equal(new[] { "Complete" }, localization.SupportedLanguages());
                Assert.Equal("Auf", localization.Localized("Complete", "Open"));
                Assert.NotNull(localization.Flag("Complete"));
                localization.CurrentLocalization = "NoFlag";
                Assert.Equal("yy", localization.CurrentLocalizationAbbreviation);
            }
            finally
            {
                // Runs even when an assertion fails, so later tests see the shipped folder again.
                foreach (string name in written)
                    File.Delete(Path.Combine(LibraryDir, name));
                Directory.Move(aside, folder);
            }
        }
    }
}
