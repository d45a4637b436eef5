using System.Windows;
using System.Windows.Data;
using Localization;

namespace Utilities
{
    /// <summary>
    /// <see cref="LocalizationUtilities"/> class.
    /// </summary>
    public static class LocalizationUtilities
    {
        /// <summary>
        /// Binds the element's property to the text of the uid and vid in the current language and
        /// returns the element.
        /// </summary>
        public static object getLocalized(string uid, DependencyObject element, string vid, DependencyProperty dp)
        {
            Binding binding = new Binding("Dictionary")
            {
                Source = LanguageContext.Current,
                Converter = new LanguageConverter(uid, vid, "")
            };
            BindingOperations.SetBinding(element, dp, binding);
            return element;
        }
    }
}
