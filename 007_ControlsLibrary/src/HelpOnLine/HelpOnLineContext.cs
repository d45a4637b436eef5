using System;
using System.ComponentModel;
using System.IO;

namespace HelpOnLine
{
    /// <summary>
    /// <see cref="HelpOnLineContext"/> class.
    /// The help page shown by the views: a file name in the Help folder beside the program, and
    /// its bindable <see cref="SourceUri"/>.
    /// </summary>
    public class HelpOnLineContext : INotifyPropertyChanged
    {
        private string _sourceUriFileName;

        public static HelpOnLineContext Current { get; } = new HelpOnLineContext();

        public event PropertyChangedEventHandler PropertyChanged;

        public string SourceUriFileName
        {
            get { return _sourceUriFileName; }
            set
            {
                _sourceUriFileName = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("SourceUriFileName"));
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("SourceUri"));
            }
        }

        public Uri SourceUri
        {
            get { return new Uri(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Help", _sourceUriFileName)); }
        }
    }
}
