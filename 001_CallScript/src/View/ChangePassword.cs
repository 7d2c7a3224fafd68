/*
 * A modal dialog that asks for a new password. OK stays disabled until the box holds at least six
 * characters. Clicking OK stores the text in Password and closes with DialogResult.OK, while
 * Storno or Escape closes with Cancel and leaves Password null.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CallScript.View
{
    public class ChangePassword : Form
    {
        #region constructor
        public ChangePassword()
        {
            InitializeComponent();

            // Rechecked on every change of the text: five characters keep OK disabled, a sixth
            // enables it, and deleting one disables it again.
            txtPass.TextChanged += (s, e) => cmdAccept.Enabled = txtPass.Text.Length >= 6;
            cmdAccept.Click += CmdAccept_Click;
        }
        #endregion constructor

        #region properties
        /// <summary>
        /// The new password; null while the dialog has not been confirmed.
        /// </summary>
        internal string Password { get; private set; }
        #endregion properties

        #region event processing
        private void CmdAccept_Click(object sender, EventArgs e)
        {
            Password = txtPass.Text;
            DialogResult = DialogResult.OK;
            Close();
        }
        #endregion event processing

        #region private designer stuff
        private IContainer components = null;
        private Label label1;
        private TextBox txtPass;
        private Button cmdAccept;
        private Button cmdCancel;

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
            label1 = new Label();
            txtPass = new TextBox();
            cmdAccept = new Button();
            cmdCancel = new Button();
            SuspendLayout();
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, (byte)238);
            label1.Location = new Point(12, 19);
            label1.Name = "label1";
            label1.Text = "Nové heslo";
            // 
            // txtPass
            // 
            txtPass.Location = new Point(110, 16);
            txtPass.Name = "txtPass";
            txtPass.Size = new Size(186, 20);
            txtPass.TabIndex = 0;
            txtPass.UseSystemPasswordChar = true;
            // 
            // cmdAccept
            // 
            cmdAccept.BackColor = Color.LightSkyBlue;
            cmdAccept.Enabled = false;
            cmdAccept.FlatStyle = FlatStyle.Flat;
            cmdAccept.Location = new Point(110, 50);
            cmdAccept.Name = "cmdAccept";
            cmdAccept.Size = new Size(90, 23);
            cmdAccept.TabIndex = 1;
            cmdAccept.Text = "OK";
            cmdAccept.UseVisualStyleBackColor = false;
            // 
            // cmdCancel
            // 
            cmdCancel.BackColor = Color.LightSkyBlue;
            cmdCancel.DialogResult = DialogResult.Cancel;
            cmdCancel.FlatStyle = FlatStyle.Flat;
            cmdCancel.Location = new Point(206, 50);
            cmdCancel.Name = "cmdCancel";
            cmdCancel.Size = new Size(90, 23);
            cmdCancel.TabIndex = 2;
            cmdCancel.Text = "Storno";
            cmdCancel.UseVisualStyleBackColor = false;
            // 
            // ChangePassword
            // 
            AcceptButton = cmdAccept;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = SystemColors.Window;
            CancelButton = cmdCancel;
            ClientSize = new Size(310, 85);
            Controls.Add(cmdCancel);
            Controls.Add(cmdAccept);
            Controls.Add(txtPass);
            Controls.Add(label1);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ChangePassword";
            StartPosition = FormStartPosition.CenterParent;
            Text = "Změna hesla";
            ResumeLayout(false);
            PerformLayout();
        }
        #endregion private designer stuff
    }
}
