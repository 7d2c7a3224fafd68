using System.Windows.Forms;

namespace CallScript.View
{
    public class MainForm : Form
    {
        internal static BL.Account.Model CurrentUser { get; set; }
    }
}
