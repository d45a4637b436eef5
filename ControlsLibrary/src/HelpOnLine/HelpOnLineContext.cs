using System;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;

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

        /// <summary>
        /// Set on a WebBrowser (bound to <see cref="SourceUri"/> by the application's WebBrowser
        /// style), it navigates the browser to the page: WebBrowser.Source cannot be bound.
        /// </summary>
        public static readonly DependencyProperty BrowserSourceProperty = DependencyProperty.RegisterAttached(
            "BrowserSource", typeof(Uri), typeof(HelpOnLineContext),
            new PropertyMetadata(null, (d, e) => ((WebBrowser)d).Navigate((Uri)e.NewValue)));

        public static Uri GetBrowserSource(DependencyObject d)
        {
            return (Uri)d.GetValue(BrowserSourceProperty);
        }

        public static void SetBrowserSource(DependencyObject d, Uri value)
        {
            d.SetValue(BrowserSourceProperty, value);
        }
    }
}
