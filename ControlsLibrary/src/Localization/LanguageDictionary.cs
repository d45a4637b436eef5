using System;
using System.Linq;
using System.Xml.Linq;

namespace Localization
{
    /// <summary>
    /// <see cref="LanguageDictionary"/> class.
    /// The texts of one language, read from an XML file whose Value elements carry the uid in
    /// their Id attribute and one attribute per vid (Content, Text), e.g.
    /// &lt;Value Id="MessageBox.SaveRequest" Content="..."/&gt;.
    /// </summary>
    public class LanguageDictionary
    {
        private readonly XElement _root;

        public LanguageDictionary(string fileName)
        {
            _root = XDocument.Load(fileName).Root;
        }

        /// <summary>
        /// The dictionary the program translates with; set once at start.
        /// </summary>
        public static LanguageDictionary CurrentDictionary { get; set; }

        /// <summary>
        /// The text of the uid for the vid, converted to T; default(T) when the file lacks it.
        /// </summary>
        public T Translate<T>(string uid, string vid)
        {
            XAttribute text = _root.Elements("Value")
                .Where(value => (string)value.Attribute("Id") == uid)
                .Select(value => value.Attribute(vid))
                .FirstOrDefault();
            return text == null ? default(T) : (T)Convert.ChangeType(text.Value, typeof(T));
        }
    }
}
