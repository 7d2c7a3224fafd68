namespace CallScript.Components
{
    partial class TwoOption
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
            this.opt1 = new System.Windows.Forms.RadioButton();
            this.opt2 = new System.Windows.Forms.RadioButton();
            this.SuspendLayout();
            this.opt1.Checked = true;
            this.opt1.Dock = System.Windows.Forms.DockStyle.Left;
            this.opt1.Location = new System.Drawing.Point(0, 0);
            this.opt1.Name = "opt1";
            this.opt1.Size = new System.Drawing.Size(105, 24);
            this.opt1.TabIndex = 0;
            this.opt1.TabStop = true;
            this.opt1.Text = "opt1";
            this.opt1.UseVisualStyleBackColor = true;
            this.opt2.Dock = System.Windows.Forms.DockStyle.Right;
            this.opt2.Location = new System.Drawing.Point(125, 0);
            this.opt2.Name = "opt2";
            this.opt2.Size = new System.Drawing.Size(115, 24);
            this.opt2.TabIndex = 1;
            this.opt2.Text = "opt2";
            this.opt2.UseVisualStyleBackColor = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.opt2);
            this.Controls.Add(this.opt1);
            this.Name = "TwoOption";
            this.Size = new System.Drawing.Size(240, 24);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.RadioButton opt1;
        private System.Windows.Forms.RadioButton opt2;
    }
}
