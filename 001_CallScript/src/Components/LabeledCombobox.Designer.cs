namespace CallScript.Components
{
    partial class LabeledCombobox
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lbl = new System.Windows.Forms.Label();
            this.cbx = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            this.lbl.AutoSize = true;
            this.lbl.Location = new System.Drawing.Point(3, 4);
            this.lbl.Name = "lbl";
            this.lbl.Size = new System.Drawing.Size(35, 13);
            this.lbl.TabIndex = 0;
            this.lbl.Text = "label1";
            this.cbx.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cbx.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.cbx.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.cbx.DisplayMember = "Value";
            this.cbx.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbx.Location = new System.Drawing.Point(135, 0);
            this.cbx.Name = "cbx";
            this.cbx.Size = new System.Drawing.Size(222, 21);
            this.cbx.TabIndex = 0;
            this.cbx.ValueMember = "Key";
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.cbx);
            this.Controls.Add(this.lbl);
            this.Name = "LabeledCombobox";
            this.Size = new System.Drawing.Size(358, 21);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label lbl;
        private System.Windows.Forms.ComboBox cbx;
    }
}
