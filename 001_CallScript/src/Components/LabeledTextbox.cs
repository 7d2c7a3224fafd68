/*
 * Pairs a label with a text box and forwards the text and settings to the inner controls.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace CallScript.Components
{
    public partial class LabeledTextbox : UserControl
    {
        public LabeledTextbox()
        {
            InitializeComponent();
        }

        public string LabelText { get => lbl.Text; set => lbl.Text = value; }

        /// <summary>
        /// Hides the UserControl's Text so that reads and writes reach the inner text box;
        /// Browsable(true) shows it in the designer.
        /// </summary>
        [Browsable(true)]
        public new string Text { get => txt.Text; set => txt.Text = value; }

        [DefaultValue(false)]
        public bool Multiline { get => txt.Multiline; set => txt.Multiline = value; }

        [DefaultValue(false)]
        public new bool ReadOnly { get => txt.ReadOnly; set => txt.ReadOnly = value; }
    }
}
