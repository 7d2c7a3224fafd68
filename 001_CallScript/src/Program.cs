using System;
using System.Windows.Forms;

namespace CallScript
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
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
