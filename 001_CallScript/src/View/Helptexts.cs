/*
 * Edits help texts: the grid lists them, and the six fields below show _current, which ShowText
 * sets from the selected row or from a new model with id 0. Saving copies the fields into
 * _current, adds it to the controller when it is new, saves, and reloads with the saved id
 * selected. Deleting removes _current by id and reloads. Both go through Run, which only shows an
 * exception's message and does no reload of its own.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CallScript.Components;
using WebCore.Utils;

namespace CallScript.View
{
    public class Helptexts : Form
    {
        #region constructor
        public Helptexts()
        {
            InitializeComponent();

            // An empty grid has no CurrentRow, so ShowText gets null and shows a blank new text.
            gridTexts.SelectionChanged += (s, e) => ShowText(gridTexts.CurrentRow?.DataBoundItem as BL.Helptext.Model);
            // The grid keeps its selected row, so a later selection change replaces the unsaved
            // text in the fields with that row.
            cmdNew.Click += (s, e) => ShowText(new BL.Helptext.Model());
            cmdSave.Click += (s, e) => Run(Save);
            cmdDelete.Click += (s, e) => Run(() => { _texts.Delete(_current.Id); Reload(); });
            Reload();
        }
        #endregion constructor

        #region properties
        private BL.Helptext.Controller _texts;

        /// <summary>
        /// The text being edited: the selected one, or a new one with id 0.
        /// </summary>
        private BL.Helptext.Model _current;
        #endregion properties

        #region event processing
        private void ShowText(BL.Helptext.Model text)
        {
            // Never leaves _current null, which matters because Save and the delete handler both
            // dereference it.
            _current = text ?? new BL.Helptext.Model();
            txtName.Text = _current.Name;
            txtMessage.Text = _current.Message;
            txtMessageDesc.Text = _current.MessageDesc;
            txtReason.Text = _current.ReasonId.ToString();
            txtDisease.Text = _current.DiseaseId.ToString();
            txtDisease2.Text = _current.Disease2Id.ToString();
        }

        private void Save()
        {
            _current.Name = txtName.Text;
            _current.Message = txtMessage.Text;
            _current.MessageDesc = txtMessageDesc.Text;
            _current.ReasonId = txtReason.Text.ToInt();
            _current.DiseaseId = txtDisease.Text.ToInt();
            _current.Disease2Id = txtDisease2.Text.ToInt();
            // A text taken from the grid already belongs to _texts.List, the grid's source; only a
            // new one with id 0 is added before saving.
            if (_current.Id == 0) _texts.Add(_current);
            // The id that Save returns picks the row to select after the reload; for example, 7
            // makes the text with Id 7 current.
            Reload(_texts.Save(_current.Id));
        }

        /// <summary>
        /// Runs one change; an exception's message is shown.
        /// </summary>
        private void Run(Action change)
        {
            try
            {
                change();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Chyba", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Loads the texts anew and selects the one of this id.
        /// </summary>
        private void Reload(int id = 0)
        {
            // A new controller each time. With the default id 0, only a row whose Id is 0 would be
            // picked; otherwise the current row is whatever the new binding leaves.
            _texts = new BL.Helptext.Controller();
            gridTexts.DataSource = _texts.List;
            foreach (DataGridViewRow row in gridTexts.Rows)
            {
                if (((BL.Helptext.Model)row.DataBoundItem).Id == id) gridTexts.CurrentCell = row.Cells[0];
            }
            // Makes the fields follow the final current row, whatever events the rebinding raised.
            ShowText(gridTexts.CurrentRow?.DataBoundItem as BL.Helptext.Model);
        }
        #endregion event processing

        #region private designer stuff
        private IContainer components = null;
        private DataGridView gridTexts;
        private LabeledTextbox txtName;
        private LabeledTextbox txtMessage;
        private LabeledTextbox txtMessageDesc;
        private LabeledTextbox txtReason;
        private LabeledTextbox txtDisease;
        private LabeledTextbox txtDisease2;
        private Button cmdNew;
        private Button cmdSave;
        private Button cmdDelete;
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
            gridTexts = new DataGridView();
            txtName = new LabeledTextbox { LabelText = "Identifikátor" };
            txtMessage = new LabeledTextbox { LabelText = "Sdělení" };
            txtMessageDesc = new LabeledTextbox { LabelText = "Popis" };
            txtReason = new LabeledTextbox { LabelText = "Id důvodu" };
            txtDisease = new LabeledTextbox { LabelText = "Id onemocnění" };
            txtDisease2 = new LabeledTextbox { LabelText = "Id dalšího onemocnění" };
            cmdNew = new Button();
            cmdSave = new Button();
            cmdDelete = new Button();
            cmdClose = new Button();
            ((ISupportInitialize)gridTexts).BeginInit();
            SuspendLayout();
            // 
            // gridTexts
            // 
            gridTexts.AllowUserToAddRows = false;
            gridTexts.AllowUserToDeleteRows = false;
            gridTexts.Location = new Point(12, 12);
            gridTexts.MultiSelect = false;
            gridTexts.Name = "gridTexts";
            gridTexts.ReadOnly = true;
            gridTexts.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            gridTexts.Size = new Size(746, 220);
            gridTexts.TabIndex = 0;
            Controls.Add(gridTexts);
            // 
            // the edited text
            // 
            LabeledTextbox[] fields = { txtName, txtMessage, txtMessageDesc, txtReason, txtDisease, txtDisease2 };
            for (int i = 0; i < fields.Length; i++)
            {
                fields[i].Location = new Point(12, 244 + i * 30);
                fields[i].TabIndex = 1 + i;
                Controls.Add(fields[i]);
            }
            // 
            // buttons
            // 
            Button[] buttons = { cmdNew, cmdSave, cmdDelete, cmdClose };
            string[] titles = { "Nový", "Uložit", "Odstranit", "Zavřít" };
            for (int i = 0; i < buttons.Length; i++)
            {
                buttons[i].BackColor = Color.LightSkyBlue;
                buttons[i].FlatStyle = FlatStyle.Flat;
                buttons[i].Location = new Point(380 + i * 96, 244);
                buttons[i].Size = new Size(90, 23);
                buttons[i].TabIndex = 7 + i;
                buttons[i].Text = titles[i];
                buttons[i].UseVisualStyleBackColor = false;
                Controls.Add(buttons[i]);
            }
            cmdClose.DialogResult = DialogResult.Cancel;
            // 
            // Helptexts
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = SystemColors.Window;
            CancelButton = cmdClose;
            ClientSize = new Size(770, 430);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "Helptexts";
            StartPosition = FormStartPosition.CenterParent;
            Text = "Nápovědné texty";
            ((ISupportInitialize)gridTexts).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
        #endregion private designer stuff
    }
}
