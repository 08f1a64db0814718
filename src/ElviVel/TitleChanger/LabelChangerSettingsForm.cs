/*
 * A fixed-size dialog that holds one ucConfig above OK and Cancel, which Enter and Escape also
 * trigger. It exposes ucConfig's own title and company-name text boxes, so a caller reads and
 * writes the live controls.
 */
using System.Drawing;
using System.Windows.Forms;
using ElviVel.Plugin;

namespace ElviVel.TitleChanger
{
    /// <summary>
    /// The title changer's settings dialog: one ucConfig with OK and Cancel. OK closes it with
    /// DialogResult.OK.
    /// </summary>
    internal class LabelChangerSettingsForm : Form
    {
        private ucConfig ucConfig1;
        private Button btnOK;
        private Button btnCancel;

        public LabelChangerSettingsForm()
        {
            InitializeComponent();
        }

        public TextBox tbTitle
        {
            get { return ucConfig1.tbTitle; }
        }

        public TextBox tbCompanyName
        {
            get { return ucConfig1.tbCompanyName; }
        }

        private void InitializeComponent()
        {
            this.ucConfig1 = new ucConfig();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            this.ucConfig1.Location = new Point(6, 6);
            this.ucConfig1.Name = "ucConfig1";
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Location = new Point(254, 140);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.Text = "OK";
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(335, 140);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.Text = "Abbrechen";
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(425, 172);
            this.Controls.Add(this.ucConfig1);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LabelChangerSettingsForm";
            this.StartPosition = FormStartPosition.CenterParent;
            this.ResumeLayout(false);
        }
    }
}
