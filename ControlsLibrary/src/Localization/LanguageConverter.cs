using System;
using System.Globalization;
using System.Windows.Data;

namespace Localization
{
    /// <summary>
    /// <see cref="LanguageConverter"/> class.
    /// Turns the bound <see cref="LanguageDictionary"/> into the text of one uid and vid, or the
    /// default value when the dictionary lacks it.
    /// </summary>
    public class LanguageConverter : IValueConverter
    {
        private readonly string _uid;
        private readonly string _vid;
        private readonly object _defaultValue;

        public LanguageConverter(string uid, string vid, object defaultValue)
        {
            _uid = uid;
            _vid = vid;
            _defaultValue = defaultValue;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            LanguageDictionary dictionary = value as LanguageDictionary;
            string text = dictionary == null ? null : dictionary.Translate<string>(_uid, _vid);
            return text ?? _defaultValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
