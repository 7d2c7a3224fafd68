/*
 * Pairs a label with a drop-down list and forwards the label text, binding members, selection and
 * data source to the inner controls.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace CallScript.Components
{
    public partial class LabeledCombobox : UserControl
    {
        public LabeledCombobox()
        {
            InitializeComponent();
        }

        public string LabelText { get => lbl.Text; set => lbl.Text = value; }
        public string DisplayMember { get => cbx.DisplayMember; set => cbx.DisplayMember = value; }
        public string ValueMember { get => cbx.ValueMember; set => cbx.ValueMember = value; }
        public object SelectedItem { get => cbx.SelectedItem;  set => cbx.SelectedItem = value; }
        /// <summary>
        /// The getter unboxes the selected item as KeyValuePair&lt;int, string&gt;, so the data
        /// source must hold such pairs, and an empty selection throws.
        /// </summary>
        public int SelectedValue { get => ((KeyValuePair<int, string>)SelectedItem).Key; set => cbx.SelectedValue = value; }

        public void SetData(object data)
        {
            cbx.DataSource = data;
        }
    }
}
