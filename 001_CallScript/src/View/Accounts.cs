/*
 * Lists accounts in a read-only grid and lets the user add one, delete the selected one or reset
 * its password. Each button passes its change to Run, which reloads the grid only if the change
 * throws nothing, and otherwise shows the exception's message. Adding and resetting pass
 * MainForm.CurrentUser.Name, so a current user must be set before those buttons are used.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CallScript.Components;

namespace CallScript.View
{
    public class Accounts : Form
    {
        #region constructor
        public Accounts()
        {
            InitializeComponent();

            cbxRole.SetData(MainForm.CostList("role"));
            // The new account's Name takes the e-mail box's text and AccountName the name box's;
            // the role is the id selected in cbxRole.
            cmdAdd.Click += (s, e) => Run(() => _accounts.SaveAccount(new BL.Account.Model
            {
                Name = txtEmail.Text,
                AccountName = txtName.Text,
                Role_id = cbxRole.SelectedValue
            }, MainForm.CurrentUser.Name));
            // With no row selected, CurrentRow is null and Selected throws a
            // NullReferenceException inside Run, so the user sees its message and nothing is
            // deleted.
            cmdDelete.Click += (s, e) => Run(() => _accounts.DeleteAccount(Selected.Id));
            cmdReset.Click += (s, e) => Run(() => BL.Account.Controller.ResetPassword(Selected.Name, MainForm.CurrentUser.Name));
            // Fills the grid and creates _accounts before any button can be clicked, since the
            // delete handler calls it.
            Reload();
        }
        #endregion constructor

        #region properties
        private BL.Account.Controller _accounts;

        private BL.Account.Model Selected => (BL.Account.Model)gridAccounts.CurrentRow.DataBoundItem;
        #endregion properties

        #region event processing
        /// <summary>
        /// Runs one change and reloads the list; an exception's message is shown.
        /// </summary>
        private void Run(Action change)
        {
            try
            {
                change();
                Reload();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Chyba", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void Reload()
        {
            _accounts = new BL.Account.Controller();
            gridAccounts.DataSource = _accounts.List;
        }
        #endregion event processing

        #region private designer stuff
        private IContainer components = null;
        private DataGridView gridAccounts;
        private LabeledTextbox txtEmail;
        private LabeledTextbox txtName;
        private LabeledCombobox cbxRole;
        private Button cmdAdd;
        private Button cmdDelete;
        private Button cmdReset;
        private Button cmdClose;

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
            gridAccounts = new DataGridView();
            txtEmail = new LabeledTextbox { LabelText = "E-mail" };
            txtName = new LabeledTextbox { LabelText = "Jméno" };
            cbxRole = new LabeledCombobox { LabelText = "Role" };
            cmdAdd = new Button();
            cmdDelete = new Button();
            cmdReset = new Button();
            cmdClose = new Button();
            ((ISupportInitialize)gridAccounts).BeginInit();
            SuspendLayout();
            // 
            // gridAccounts
            // 
            gridAccounts.AllowUserToAddRows = false;
            gridAccounts.AllowUserToDeleteRows = false;
            gridAccounts.Location = new Point(12, 12);
            gridAccounts.MultiSelect = false;
            gridAccounts.Name = "gridAccounts";
            gridAccounts.ReadOnly = true;
            gridAccounts.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            gridAccounts.Size = new Size(746, 250);
            gridAccounts.TabIndex = 0;
            Controls.Add(gridAccounts);
            // 
            // the new account
            // 
            Control[] fields = { txtEmail, txtName, cbxRole };
            for (int i = 0; i < fields.Length; i++)
            {
                fields[i].Location = new Point(12, 274 + i * 30);
                fields[i].TabIndex = 1 + i;
                Controls.Add(fields[i]);
            }
            // 
            // buttons
            // 
            Button[] buttons = { cmdAdd, cmdDelete, cmdReset, cmdClose };
            string[] titles = { "Přidat", "Odstranit", "Reset hesla", "Zavřít" };
            for (int i = 0; i < buttons.Length; i++)
            {
                buttons[i].BackColor = Color.LightSkyBlue;
                buttons[i].FlatStyle = FlatStyle.Flat;
                buttons[i].Location = new Point(i == 0 ? 147 : 380 + i * 96, i == 0 ? 364 : 274);
                buttons[i].Size = new Size(90, 23);
                buttons[i].TabIndex = 4 + i;
                buttons[i].Text = titles[i];
                buttons[i].UseVisualStyleBackColor = false;
                Controls.Add(buttons[i]);
            }
            cmdClose.DialogResult = DialogResult.Cancel;
            // 
            // Accounts
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = SystemColors.Window;
            CancelButton = cmdClose;
            ClientSize = new Size(770, 400);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "Accounts";
            StartPosition = FormStartPosition.CenterParent;
            Text = "Účty";
            ((ISupportInitialize)gridAccounts).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
        #endregion private designer stuff
    }
}
