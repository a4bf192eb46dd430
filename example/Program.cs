/*
 * Lists each language the Localization reports with its flag size or "no flag", prints a line
 * whenever the language changes, sets the language from the first argument, then prints each
 * remaining argument beside its translation.
 */
using System;
using System.Drawing;
using Cognex.LocalizationClass;

namespace Example
{
    // Usage: Example.exe LANGUAGE TEXT...
    internal static class Program
    {
        private static void Main(string[] args)
        {
            var localization = new Localization();
            foreach (string language in localization.SupportedLanguages())
            {
                Image flag = localization.Flag(language);
                Console.WriteLine(flag == null ? language + " no flag" : language + " " + flag.Width + "x" + flag.Height);
            }

            // The handler is attached before the assignment below, so that change is printed too.
            localization.LanguageChanged += (sender, e) =>
                Console.WriteLine("language changed: " + localization.CurrentLocalization + " (" + localization.CurrentLocalizationAbbreviation + ")");
            // With no arguments this indexing throws before anything is translated.
            localization.CurrentLocalization = args[0];

            // Starts at 1 because args[0] is the language name.
            for (int i = 1; i < args.Length; i++)
                Console.WriteLine(args[i] + " -> " + localization.Localized(localization.CurrentLocalization, args[i]));
        }
    }
}
