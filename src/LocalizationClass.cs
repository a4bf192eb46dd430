/*
 * Builds a table of UI translations and flag images when constructed, finding
 * SupportedLanguages.xml in a Localization subfolder or beside the running assembly. Each language
 * entry in that index names a translation file and an icon. The file's name/value pairs fill that
 * language's dictionary and the icon fills the image map. Localized then maps text per language
 * and falls back to the input text. Setting CurrentLocalization raises LanguageChanged. Loading
 * errors are caught and leave fewer or no languages rather than throwing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Xml;

namespace Cognex.LocalizationClass
{
    public interface ILocalization
    {
        string CurrentLocalization { get; }
        string Localized(string language, string text);
    }

    public class Localization : ILocalization
    {
        internal class LanguageChangedEventArgs : System.EventArgs
        {
            readonly string mLanguage;

            public LanguageChangedEventArgs(string language)
            {
                mLanguage = language;
            }
            public string Language
            {
                get
                {
                    return mLanguage;
                }
            }
        }
        public event System.EventHandler LanguageChanged;

        /// <summary>
        /// The null-conditional call makes raising the event with no subscribers a no-op.
        /// </summary>
        internal virtual void OnLanguageChanged(LanguageChangedEventArgs e)
        {
            LanguageChanged?.Invoke(this, e);
        }

        /// <summary>
        /// The outer key is the language name from the index. The inner dictionary maps source text
        /// to its translation.
        /// </summary>
        private readonly Dictionary<string,Dictionary<string, string>> _localizations;
        private readonly Dictionary<string,Image> _flags;
        /// <summary>
        /// This is used until the property is set, and it is not checked against the loaded
        /// languages.
        /// </summary>
        private string _currentLocalization = "English";
        private string _currentPath;

        public string CurrentLocalization
        {
            // The event fires on every assignment, even when the value is unchanged.
            set
            {
                _currentLocalization = value;
                OnLanguageChanged(new LanguageChangedEventArgs(_currentLocalization));
            }
            get {
                return _currentLocalization;
            }
        }

        /// <summary>
        /// The abbreviation is the translation file name without extension, so "de.xml" yields
        /// "de". A language missing from the map returns its full name.
        /// </summary>
        public string CurrentLocalizationAbbreviation
        {
            get
            {
                if (languageAbbreviations_.ContainsKey(CurrentLocalization))
                    return languageAbbreviations_[CurrentLocalization];
                else
                    return CurrentLocalization;
            }
        }


        private readonly string cLocalizationFolder = @"Localization";
        private readonly string cSupportedLanguagesXML = "SupportedLanguages.xml";

        public Localization()
        {
            _localizations = new Dictionary<string, Dictionary<string, string>>();
            _flags = new Dictionary<string, Image>();
            LoadLocalizations();
        }

        /// <summary>
        /// This is filled before LoadLocalization checks for files, so a language whose files are
        /// missing still gets an abbreviation.
        /// </summary>
        readonly Dictionary<string, string> languageAbbreviations_ = new Dictionary<string, string>();

        private bool LoadLocalizations()
        {
            try
            {
                _currentPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                // This returns false only when neither location holds the index file.
                if (!File.Exists(_currentPath + Path.DirectorySeparatorChar + cSupportedLanguagesXML))
                {
                    if (!File.Exists(_currentPath + Path.DirectorySeparatorChar + cLocalizationFolder + Path.DirectorySeparatorChar + cSupportedLanguagesXML))
                    {
                        return false;
                    }
                }

                // When the file exists in the subfolder it wins over the copy beside the program.
                // Either way the path gains a trailing separator so file names can be appended directly.
                if (File.Exists(_currentPath + Path.DirectorySeparatorChar + cLocalizationFolder + Path.DirectorySeparatorChar + cSupportedLanguagesXML))
                    _currentPath = _currentPath + Path.DirectorySeparatorChar + cLocalizationFolder + Path.DirectorySeparatorChar;
                else
                    _currentPath = _currentPath + Path.DirectorySeparatorChar;

                var configXML = new XmlDocument();
                // A null resolver stops the loader from fetching external DTDs or entities.
                configXML.XmlResolver = null;
                configXML.Load(_currentPath + cSupportedLanguagesXML);
                var nodelist = configXML.SelectNodes("Languages/language");
                if (nodelist.Count > 0)
                {
                    foreach (XmlNode langNode in nodelist)
                    {
                        // A missing attribute throws here, and the catch below then ends the loop,
                        // so later languages are not loaded.
                        LoadLocalization(langNode.Attributes["name"].Value, langNode.Attributes["file"].Value, langNode.Attributes["icon"].Value);
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }

        }

        private bool LoadLocalization (string pLang, string pFile, string pflag)
        {
            // This runs outside the try, so a duplicate language name throws to the caller's catch
            // and stops all further loading.
            languageAbbreviations_.Add(pLang, Path.GetFileNameWithoutExtension(pFile));
            try
            {
                // Both the translation file and the icon must exist, otherwise the language gets
                // no text and no flag.
                if (!File.Exists(_currentPath + pFile) || !File.Exists(_currentPath + pflag))
                {
                    return false;
                }

                var configXML = new XmlDocument();
                configXML.XmlResolver = null;
                configXML.Load(_currentPath + pFile);
                
                var nodelist = configXML.SelectNodes("Language/Localized");
                _localizations.Add(pLang, new Dictionary<string, string>());
                if (File.Exists(_currentPath + pflag))
                {
                    _flags.Add(pLang, Image.FromFile(_currentPath + pflag));
                }

                if (nodelist.Count > 0)
                {
                    foreach (XmlNode locNode in nodelist)
                    {
                        // A duplicate name throws and returns false. The entries added before it
                        // stay in the dictionary.
                        _localizations[pLang].Add(locNode.Attributes["name"].Value, locNode.Attributes["value"].Value);
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }

        }

        /// <summary>
        /// For example, Localized("German", "Save") returns the stored translation if both keys
        /// exist. Otherwise the KeyNotFoundException is caught and "Save" comes back unchanged.
        /// </summary>
        public string Localized(string language, string text)
        {
            string localizedText = text;
            try
            {
                localizedText = _localizations[language][text];
            }
            catch (KeyNotFoundException)
            {
                return localizedText;
            }
            return localizedText;
        }

        /// <summary>
        /// This returns null for a language with no loaded icon.
        /// </summary>
        public Image Flag(string language)
        {
            Image flag = null;
            try
            {
                flag = _flags[language];
            }
            catch (Exception)
            {

            }
            
            return flag;
        }

        /// <summary>
        /// Only languages whose files loaded appear here, in the dictionary's key order.
        /// </summary>
        public string[] SupportedLanguages()
        {
            string[] languages = new string[_localizations.Count];
            _localizations.Keys.CopyTo(languages, 0);
            return languages;
        }
    }
}
