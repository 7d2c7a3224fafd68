/*
 * The operator's main window: a client form on the left and, on the right, a read-only script
 * chosen by the selected reason and the two diseases. The constructor fills the combo boxes from
 * cost lists, creates _flow and shows the first script. Leaving one of the three boxes picks the
 * script again, and leaving the first name or switching the gender rewrites the greeting. Uložit
 * checks the age, sends the form through BL.FormData.Controller.SaveData and clears the client's
 * fields on success. After the help-text editor closes, _flow is rebuilt so that the script
 * reflects the edits.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CallScript.Components;
using WebCore.WebParams;

namespace CallScript.View
{
    public class MainForm : Form
    {
        #region constructor
        public MainForm()
        {
            InitializeComponent();

            // With no CurrentUser, the title ends in "Call Script - " and the null role compares
            // unequal to 1, so the accounts button stays disabled.
            Text = $"Call Script - {CurrentUser?.AccountName}";
            cmdAccounts.Enabled = CurrentUser?.Role_id == 1;
            cbxWorkDifficult.SetData(CostList("work_difficulty"));
            cbxReason.SetData(CostList("reason"));
            cbxDisease.SetData(CostList("disease"));
            // Both disease boxes offer the same "disease" list.
            cbxDisease2.SetData(CostList("disease"));
            // Must exist before ShowScript, which reads its help texts, flows and products.
            _flow = new BL.ProcessFlow.Controller();
            ShowScript();

            // The script follows the choice once the operator moves on from a field.
            cbxReason.Leave += (s, e) => ShowScript();
            cbxDisease.Leave += (s, e) => ShowScript();
            cbxDisease2.Leave += (s, e) => ShowScript();
            txtFirstname.Leave += (s, e) => ShowGreeting();
            optGender.OnSwitchValue += value => ShowGreeting();
            cmdSave.Click += CmdSave_Click;
            cmdAccounts.Click += (s, e) => { using (var form = new Accounts()) form.ShowDialog(this); };
            cmdHelptexts.Click += CmdHelptexts_Click;
        }
        #endregion constructor

        #region properties
        internal static BL.Account.Model CurrentUser { get; set; }

        private BL.ProcessFlow.Controller _flow;
        #endregion properties

        #region event processing
        /// <summary>
        /// Reads the named cost list through BL.Cost.Controller with the columns "id, item_name"
        /// and turns each item into an (Id, Name) pair for LabeledCombobox.SetData; MainForm and
        /// Accounts both use it.
        /// </summary>
        internal static List<KeyValuePair<int, string>> CostList(string costName)
        {
            return new BL.Cost.Controller(costName, "id, item_name").List.Select(x => new KeyValuePair<int, string>(x.Id, x.Name)).ToList();
        }

        private void ShowScript()
        {
            int reason = cbxReason.SelectedValue, disease = cbxDisease.SelectedValue, disease2 = cbxDisease2.SelectedValue;
            // Takes the first help text whose three ids all equal the selection. For example,
            // reason 2, disease 5 and second disease 0 need ReasonId 2, DiseaseId 5 and Disease2Id
            // 0; with no match, the four boxes are cleared.
            var text = _flow.Helptext.List.FirstOrDefault(x => x.ReasonId == reason && x.DiseaseId == disease && x.Disease2Id == disease2);
            txtMessage.Text = text?.Message;
            txtMessageDesc.Text = text?.MessageDesc;
            txtHint.Text = text?.Hint;
            txtInfo.Text = text?.Info;
            // The flow is matched by D1, D2 and D3 against the same three values, and its Product
            // picks the entry shown; with no flow, the product box is cleared.
            var flow = _flow.List.FirstOrDefault(x => x.D1 == reason && x.D2 == disease && x.D3 == disease2);
            var product = flow == null ? null : _flow.Product[flow.Product];
            txtProduct.Text = product == null ? null : $"{product.Name}: {product.ProductText}";
        }

        private void ShowGreeting()
        {
            // Trimmed first, so "  Jan " is passed to GetName as "Jan". If GetName throws
            // InvalidOperationException the trimmed text is kept, and an empty result clears the
            // label.
            string name = txtFirstname.Text.Trim();
            try
            {
                name = _flow.Helptext.GetName(name, optGender.Selected);
            }
            catch (InvalidOperationException)
            {
                // No vocative for this name: it is greeted as typed.
            }
            lblGreeting.Text = name.Length == 0 ? string.Empty : $"Dobrý den, {name}!";
        }

        private void CmdSave_Click(object sender, EventArgs e)
        {
            // The age must parse as an int before anything is sent; for example, "42" passes,
            // while "forty" shows the error and leaves the form as it is.
            if (!int.TryParse(txtAge.Text, out int age))
            {
                MessageBox.Show("Věk musí být číslo.", "Chyba", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // Reason and WorkDifficult are sent as ids, but Disease as the texts of the two
            // selected items.
            var model = new BL.FormData.Model
            {
                Firstname = txtFirstname.Text,
                Surname = txtSurname.Text,
                Gender = optGender.Selected,
                Email = txtEmail.Text,
                Phone = txtPhone.Text,
                Age = age,
                Profession = txtProfession.Text,
                WorkDifficult = cbxWorkDifficult.SelectedValue,
                Reason = cbxReason.SelectedValue,
                Disease = new[] { cbxDisease, cbxDisease2 }.Select(x => ((KeyValuePair<int, string>)x.SelectedItem).Value).ToList(),
                Married = optMarried.Selected,
                Dog = optDog.Selected,
            };
            ResponseData response = BL.FormData.Controller.SaveData(model);
            // On a failed save the form keeps its data, so it can be sent again.
            if (ResponseData.HasError(response))
            {
                MessageBox.Show(response.ErrorMessage, "Chyba při ukládání", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // The next call starts with an empty form.
            foreach (var box in new[] { txtFirstname, txtSurname, txtEmail, txtPhone, txtAge, txtProfession }) box.Text = string.Empty;
            // The three option pairs go back to 0; the combo boxes, and so the script shown, keep
            // their values.
            foreach (var option in new[] { optGender, optMarried, optDog }) option.Selected = 0;
            lblGreeting.Text = string.Empty;
            txtFirstname.Select();
        }

        private void CmdHelptexts_Click(object sender, EventArgs e)
        {
            using (var form = new Helptexts()) form.ShowDialog(this);
            // A new controller after the editor closes, so ShowScript matches against the help
            // texts as that controller reads them.
            _flow = new BL.ProcessFlow.Controller();
            ShowScript();
        }
        #endregion event processing

        #region private designer stuff
        private IContainer components = null;
        private LabeledTextbox txtFirstname;
        private LabeledTextbox txtSurname;
        private LabeledTextbox txtEmail;
        private LabeledTextbox txtPhone;
        private LabeledTextbox txtAge;
        private LabeledTextbox txtProfession;
        private TwoOption optGender;
        private TwoOption optMarried;
        private TwoOption optDog;
        private LabeledCombobox cbxWorkDifficult;
        private LabeledCombobox cbxReason;
        private LabeledCombobox cbxDisease;
        private LabeledCombobox cbxDisease2;
        private Label lblGreeting;
        private LabeledTextbox txtMessage;
        private LabeledTextbox txtMessageDesc;
        private LabeledTextbox txtHint;
        private LabeledTextbox txtInfo;
        private LabeledTextbox txtProduct;
        private Button cmdSave;
        private Button cmdAccounts;
        private Button cmdHelptexts;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Places the thirteen client fields 30 pixels apart from y 12, the two-option ones at x
        /// 147 and the rest at x 12, so cbxDisease2 (index 12) sits at y 372. The buttons take tab
        /// indexes 13 to 15 after them.
        /// </summary>
        private void InitializeComponent()
        {
            txtFirstname = new LabeledTextbox { LabelText = "Jméno" };
            txtSurname = new LabeledTextbox { LabelText = "Příjmení" };
            optGender = new TwoOption { TitleOptionFirst = "Muž", TitleOptionSecond = "Žena" };
            txtAge = new LabeledTextbox { LabelText = "Věk" };
            txtEmail = new LabeledTextbox { LabelText = "E-mail" };
            txtPhone = new LabeledTextbox { LabelText = "Telefon" };
            txtProfession = new LabeledTextbox { LabelText = "Povolání" };
            cbxWorkDifficult = new LabeledCombobox { LabelText = "Náročnost práce" };
            optMarried = new TwoOption { TitleOptionFirst = "Svobodný(á)", TitleOptionSecond = "Ženatý/vdaná" };
            optDog = new TwoOption { TitleOptionFirst = "Bez psa", TitleOptionSecond = "Má psa" };
            cbxReason = new LabeledCombobox { LabelText = "Důvod hovoru" };
            cbxDisease = new LabeledCombobox { LabelText = "Onemocnění" };
            cbxDisease2 = new LabeledCombobox { LabelText = "Další onemocnění" };
            lblGreeting = new Label();
            txtMessage = new LabeledTextbox { LabelText = "Sdělení" };
            txtMessageDesc = new LabeledTextbox { LabelText = "Popis" };
            txtHint = new LabeledTextbox { LabelText = "Tip" };
            txtInfo = new LabeledTextbox { LabelText = "Informace" };
            txtProduct = new LabeledTextbox { LabelText = "Produkt" };
            cmdSave = new Button();
            cmdAccounts = new Button();
            cmdHelptexts = new Button();
            SuspendLayout();
            // 
            // the client's form, one field under another
            // 
            Control[] fields = { txtFirstname, txtSurname, optGender, txtAge, txtEmail, txtPhone, txtProfession, cbxWorkDifficult,
                optMarried, optDog, cbxReason, cbxDisease, cbxDisease2 };
            for (int i = 0; i < fields.Length; i++)
            {
                fields[i].Location = new Point(fields[i] is TwoOption ? 147 : 12, 12 + i * 30);
                fields[i].TabIndex = i;
                Controls.Add(fields[i]);
            }
            // 
            // lblGreeting
            // 
            lblGreeting.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Bold, GraphicsUnit.Point, (byte)238);
            lblGreeting.ForeColor = Color.Chocolate;
            lblGreeting.Location = new Point(400, 12);
            lblGreeting.Name = "lblGreeting";
            lblGreeting.Size = new Size(480, 24);
            Controls.Add(lblGreeting);
            // 
            // the script, read only
            // 
            LabeledTextbox[] script = { txtMessage, txtMessageDesc, txtHint, txtInfo, txtProduct };
            for (int i = 0; i < script.Length; i++)
            {
                script[i].Location = new Point(400, 46 + i * 62);
                script[i].Multiline = true;
                script[i].ReadOnly = true;
                script[i].TabStop = false;
                Controls.Add(script[i]);
                script[i].Size = new Size(480, 56);
            }
            // 
            // buttons
            // 
            Button[] buttons = { cmdSave, cmdAccounts, cmdHelptexts };
            string[] titles = { "Uložit", "Účty", "Nápovědy" };
            for (int i = 0; i < buttons.Length; i++)
            {
                buttons[i].BackColor = Color.LightSkyBlue;
                buttons[i].FlatAppearance.BorderColor = Color.SteelBlue;
                buttons[i].FlatAppearance.MouseOverBackColor = Color.Azure;
                buttons[i].FlatStyle = FlatStyle.Flat;
                buttons[i].Location = new Point(i == 0 ? 147 : 694 + (i - 1) * 96, 412);
                buttons[i].Size = new Size(90, 23);
                buttons[i].TabIndex = fields.Length + i;
                buttons[i].Text = titles[i];
                buttons[i].UseVisualStyleBackColor = false;
                Controls.Add(buttons[i]);
            }
            // 
            // MainForm
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = SystemColors.Window;
            ClientSize = new Size(894, 447);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            Name = "MainForm";
            StartPosition = FormStartPosition.CenterScreen;
            ResumeLayout(false);
            PerformLayout();
        }
        #endregion private designer stuff
    }
}
