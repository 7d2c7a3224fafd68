using System;
using System.Windows.Forms;

namespace CallScript
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            // Under Mono a WCF call made on the UI thread can wait forever for a continuation posted
            // to the UI thread's synchronization context, so none is installed.
            WindowsFormsSynchronizationContext.AutoInstall = false;
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            using (var login = new View.Login())
            {
                if (login.ShowDialog() != DialogResult.OK) return;
            }
            Application.Run(new View.MainForm());
        }
    }
}
