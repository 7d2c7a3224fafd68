/*
 * Offers a choice between two radio buttons as the value 0 or 1, and raises OnSwitchValue with the
 * new value whenever the choice changes.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace CallScript.Components
{
    public partial class TwoOption : UserControl
    {
        public delegate void SwitchValue(int value);
        public event SwitchValue OnSwitchValue;

        public TwoOption()
        {
            InitializeComponent();

            // Only opt1 is watched: both buttons share one container, so opt1's Checked changes on
            // every switch in either direction.
            opt1.CheckedChanged += OptionCheckedChange;
        }

        public string TitleOptionFirst { get => opt1.Text; set => opt1.Text = value; }
        public string TitleOptionSecond { get => opt2.Text; set => opt2.Text = value; }

        [Browsable(false)]
        public int Selected { get => opt1.Checked ? 0 : 1; set { if (value == 0) { opt1.Checked = true; } else { opt2.Checked = true; } } }
        public string SelectedText()
        {
            return Selected == 0 ?opt1.Text : opt2.Text;
        }

        private void OptionCheckedChange(object sender, EventArgs e)
        {
            OnSwitchValue?.Invoke(Selected);
        }
    }
}
