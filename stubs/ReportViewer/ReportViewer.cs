// Stand-in for Microsoft.Reporting.WinForms.ReportViewer, which no package registry serves here:
// a plain control with only the members the program uses.
using System.Windows.Forms;

namespace Microsoft.Reporting.WinForms
{
    public class ReportViewer : UserControl
    {
    }
}
