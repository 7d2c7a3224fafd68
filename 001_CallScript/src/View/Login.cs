/*
 * Borderless login dialog that checks the typed name and password with
 * BL.Account.Controller.ValidateUser and, on success, fills MainForm.CurrentUser, remembers the
 * name in settings and closes with DialogResult.OK. The OK button is enabled only while both
 * fields hold text. If the validation error contains "Změnit heslo", the user picks a new password
 * in ChangePassword, it is applied, and validation runs again with it. Any other error is shown,
 * the password is cleared and the dialog stays open.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using WebCore.Utils;
using WebCore.WebParams;

namespace CallScript.View
{
    public class Login : Form
    {
        #region constructor
        public Login()
        {
            InitializeComponent();

            cmdAccept.Click += CmdAccept_Click;
            txtUser.TextChanged += Field_TextChanged;
            txtPass.TextChanged += Field_TextChanged;
            // Setting a non-empty remembered name raises TextChanged, so Field_TextChanged already
            // runs here. With the password still empty, the button stays disabled.
            txtUser.Text = Properties.Settings.Default.LastUser ?? string.Empty;
        }

        #endregion constructor

        #region properties
        internal BL.Account.Model AccountValues { get; set; }
        #endregion properties

        #region event processing
        private void Field_TextChanged(object sender, EventArgs e)
        {
            // The non-short-circuit & evaluates both tests, but the result matches &&. The
            // designer starts the button disabled, so Enter via AcceptButton does nothing until
            // both fields are filled.
            cmdAccept.Enabled = !string.IsNullOrEmpty(txtUser.Text) & !string.IsNullOrEmpty(txtPass.Text);
        }

        private void CmdAccept_Click(object sender, EventArgs e)
        {
            try
            {
                ResponseData response = BL.Account.Controller.ValidateUser(new BL.Account.Model
                {
                  Name = txtUser.Text,
                  Password = txtPass.Text,
                });

                if (ResponseData.HasError(response))
                {
                    if (response.ErrorMessage.Contains("Změnit heslo"))
                    {
                        MessageBox.Show
                            ("Je nutno změnit automaticky vygenerované heslo.\nV následujícím okně prosím zadejte nové heslo.\nMinimální délka hesla je 6 znaků.",
                            "Změna hesla", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        string password;
                        using (ChangePassword form = new ChangePassword())
                        {
                            // A cancelled dialog leaves the login form as it is.
                            if (form.ShowDialog(this) != DialogResult.OK) return;
                            password = form.Password;
                        }
                        // The typed, now outdated password goes in as the third argument. This
                        // runs only after the dialog returned OK, so password is always assigned
                        // here.
                        BL.Account.Controller.ChangePassword(txtUser.Text, password, txtPass.Text);
                        // The account data read below comes from this second validation, made with
                        // the new password; its error is shown by the handler below.
                        response = BL.Account.Controller.ValidateUser(new BL.Account.Model { Name = txtUser.Text, Password = password });
                        if (ResponseData.HasError(response)) throw new Exception(response.ErrorMessage);
                    }
                    else
                    {
                        // Only errors without the password-change text reach this branch. Clearing
                        // the password disables OK again through Field_TextChanged.
                        MessageBox.Show(response.ErrorMessage, "Chyba přihlášení", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        txtPass.Text = string.Empty;
                        txtUser.Focus();
                        txtUser.SelectAll();
                        return;
                    }
                }

                // Name comes from the text box, while account name and role are read from the
                // first table of whichever response passed validation. After a password change,
                // that is the second one.
                MainForm.CurrentUser = new BL.Account.Model
                {
                    Name = txtUser.Text,
                    AccountName = response.GetTable(0).ScalarValue(0, 0),
                    Role_id = response.GetTable(0).ScalarValue<int>(0, 0, 1),
                };

                DialogResult = DialogResult.OK;

                Properties.Settings.Default.LastUser = txtUser.Text;
                Properties.Settings.Default.Save();

                Close();
            }
            catch (Exception ex)
            {
                // Any exception lands here, including from the password change and from saving
                // settings; its message is shown and the dialog stays open.
                MessageBox.Show
                    ("Nespecifikovaná chyba, pravděpodobně nedostupný server. Opakujte přihlášení.\n" + ex.Message, "Chyba", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            using (Pen pen = new Pen(Color.Chocolate, 4))
            {
                // The 4-pixel pen is centred on the path, so offsetting by 2 keeps the stroke
                // inside the form. For a 433×199 form the rectangle is (2, 2, 429, 195), and its
                // stroke covers pixels 0 to 433.
                Rectangle rectFrame = new Rectangle(2, 2, Size.Width - (int)pen.Width, Size.Height - (int)pen.Width);
                e.Graphics.DrawRectangle(pen, rectFrame);
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Only a remembered name moves the caret to the password field. Otherwise the tab
            // order starts on txtUser.
            if (!string.IsNullOrEmpty(txtUser.Text))
            {
                txtPass.Select();
            }
        }

        #endregion event processing

        #region private designer stuff
        /// <summary>
        /// Holds designer components. Dispose releases it only when disposing is true.
        /// </summary>
        private IContainer components = null;
        private Label label1;
        private Label label2;
        private TextBox txtUser;
        private TextBox txtPass;
        private Button cmdAccept;
        private Button cmdCancel;
        private PictureBox pictureBox1;
        private Label label3;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Enter maps to cmdAccept and Esc to cmdCancel. cmdCancel carries DialogResult.Cancel, so
        /// it closes the dialog without any handler.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(Login));
            label1 = new Label();
            label2 = new Label();
            txtUser = new TextBox();
            txtPass = new TextBox();
            cmdAccept = new Button();
            cmdCancel = new Button();
            pictureBox1 = new PictureBox();
            label3 = new Label();
            ((ISupportInitialize)pictureBox1).BeginInit();
            SuspendLayout();
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, (byte)238);
            label1.Location = new Point(108, 102);
            label1.Name = "label1";
            label1.Size = new Size(116, 13);
            label1.TabIndex = 0;
            label1.Text = "Přihlašovací jméno";
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, (byte)238);
            label2.Location = new Point(185, 128);
            label2.Name = "label2";
            label2.Size = new Size(39, 13);
            label2.TabIndex = 1;
            label2.Text = "Heslo";
            // 
            // txtUser
            // 
            txtUser.Location = new Point(233, 99);
            txtUser.Name = "txtUser";
            txtUser.Size = new Size(186, 20);
            txtUser.TabIndex = 0;
            // 
            // txtPass
            // 
            txtPass.Location = new Point(233, 124);
            txtPass.Name = "txtPass";
            txtPass.Size = new Size(186, 20);
            txtPass.TabIndex = 1;
            txtPass.UseSystemPasswordChar = true;
            // 
            // cmdAccept
            // 
            cmdAccept.BackColor = Color.LightSkyBlue;
            cmdAccept.Enabled = false;
            cmdAccept.FlatAppearance.BorderColor = Color.SteelBlue;
            cmdAccept.FlatAppearance.MouseOverBackColor = Color.Azure;
            cmdAccept.FlatStyle = FlatStyle.Flat;
            cmdAccept.Location = new Point(233, 161);
            cmdAccept.Name = "cmdAccept";
            cmdAccept.Size = new Size(90, 23);
            cmdAccept.TabIndex = 2;
            cmdAccept.Text = "OK";
            cmdAccept.UseVisualStyleBackColor = false;
            // 
            // cmdCancel
            // 
            cmdCancel.BackColor = Color.LightSkyBlue;
            cmdCancel.DialogResult = DialogResult.Cancel;
            cmdCancel.FlatAppearance.BorderColor = Color.SteelBlue;
            cmdCancel.FlatAppearance.MouseOverBackColor = Color.Azure;
            cmdCancel.FlatStyle = FlatStyle.Flat;
            cmdCancel.Location = new Point(329, 161);
            cmdCancel.Name = "cmdCancel";
            cmdCancel.Size = new Size(90, 23);
            cmdCancel.TabIndex = 3;
            cmdCancel.Text = "Storno";
            cmdCancel.UseVisualStyleBackColor = false;
            // 
            // pictureBox1
            // 
            pictureBox1.Image = (Image)resources.GetObject("pictureBox1.Image");
            pictureBox1.Location = new Point(12, 12);
            pictureBox1.Name = "pictureBox1";
            pictureBox1.Size = new Size(131, 64);
            pictureBox1.SizeMode = PictureBoxSizeMode.CenterImage;
            pictureBox1.TabIndex = 6;
            pictureBox1.TabStop = false;
            // 
            // label3
            // 
            label3.Font = new Font("Calisto MT", 20.25F, FontStyle.Bold, GraphicsUnit.Point, (byte)0);
            label3.Location = new Point(171, 26);
            label3.Name = "label3";
            label3.Size = new Size(248, 37);
            label3.TabIndex = 7;
            label3.Text = "CALL SCRIPT";
            label3.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // Login
            // 
            AcceptButton = cmdAccept;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = SystemColors.Window;
            CancelButton = cmdCancel;
            ClientSize = new Size(433, 199);
            Controls.Add(label3);
            Controls.Add(pictureBox1);
            Controls.Add(cmdCancel);
            Controls.Add(cmdAccept);
            Controls.Add(txtPass);
            Controls.Add(txtUser);
            Controls.Add(label2);
            Controls.Add(label1);
            FormBorderStyle = FormBorderStyle.None;
            Icon = (Icon)resources.GetObject("$this.Icon");
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "Login";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Login";
            ((ISupportInitialize)pictureBox1).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
        #endregion private designer stuff
    }
}
