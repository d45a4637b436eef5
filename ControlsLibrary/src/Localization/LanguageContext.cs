using System.ComponentModel;

namespace Localization
{
    /// <summary>
    /// <see cref="LanguageContext"/> class.
    /// Binding source for localized texts: bindings on Dictionary (through a
    /// <see cref="LanguageConverter"/>) follow a change of the current dictionary.
    /// </summary>
    public class LanguageContext : INotifyPropertyChanged
    {
        public static LanguageContext Current { get; } = new LanguageContext();

        public event PropertyChangedEventHandler PropertyChanged;

        public LanguageDictionary Dictionary
        {
            get { return LanguageDictionary.CurrentDictionary; }
            set
            {
                LanguageDictionary.CurrentDictionary = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Dictionary"));
            }
        }
    }
}
