// Stand-in for the WPF Toolkit's Accordion and AccordionItem (assembly
// System.Windows.Controls.Layout.Toolkit), which no registry here serves: only what the views use.
namespace System.Windows.Controls
{
    /// <summary>
    /// A list of <see cref="AccordionItem"/>s.
    /// </summary>
    public class Accordion : ItemsControl
    {
    }

    /// <summary>
    /// One section of an <see cref="Accordion"/>: a header and its content.
    /// </summary>
    public class AccordionItem : HeaderedContentControl
    {
    }
}
