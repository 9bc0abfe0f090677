// Stands in for the accordion's expanding and collapsing event data of Syncfusion.Expander.XForms.
// The app only checks an event's data for this type, so it carries what any cancellable event does.
using System.ComponentModel;

namespace Syncfusion.XForms.Accordion
{
    public class ExpandingAndCollapsingEventArgs : CancelEventArgs
    {
    }
}
