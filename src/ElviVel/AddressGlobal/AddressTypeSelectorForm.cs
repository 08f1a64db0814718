/*
 * A modal dialog for choosing a business or home address, with Business checked by default. The
 * caller reads the public rbBusiness and rbHome after the dialog closes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ElviVel.AddressGlobal
{
	public partial class AddressTypeSelectorForm : Form
	{
		private IContainer components;

		private Label lblSelectAddress;

		private Button btnOk;

		private Button btnCancel;

		public RadioButton rbBusiness;

		public RadioButton rbHome;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		public AddressTypeSelectorForm()
		{
			iv(this);
			InitializeComponent();
		}

		private void ButtonOkClicked(object sender, EventArgs e)
		{
			// Setting DialogResult closes a modal dialog and reports Yes to the caller.
			base.DialogResult = DialogResult.Yes;
		}

		private void ButtonCancelClicked(object sender, EventArgs e)
		{
			// Closing a modal dialog this way reports DialogResult.Cancel.
			Close();
		}

		private void InitializeComponent()
		{
			lblSelectAddress = new Label();
			rbBusiness = new RadioButton();
			rbHome = new RadioButton();
			btnOk = new Button();
			btnCancel = new Button();
			SuspendLayout();
			lblSelectAddress.AutoSize = true;
			lblSelectAddress.Location = new Point(12, 9);
			lblSelectAddress.Name = "lblSelectAddress";
			lblSelectAddress.Size = new Size(407, 13);
			lblSelectAddress.TabIndex = 0;
			lblSelectAddress.Text = "Please select which address you would like to use for future lookups. (This can be changed later in the settings.)";
			rbBusiness.AutoSize = true;
			rbBusiness.Checked = true;
			rbBusiness.Location = new Point(15, 38);
			rbBusiness.Name = "rbBusiness";
			rbBusiness.Size = new Size(67, 17);
			rbBusiness.TabIndex = 1;
			rbBusiness.TabStop = true;
			rbBusiness.Text = "Business";
			rbBusiness.UseVisualStyleBackColor = true;
			rbHome.AutoSize = true;
			rbHome.Location = new Point(127, 38);
			rbHome.Name = "rbHome";
			rbHome.Size = new Size(53, 17);
			rbHome.TabIndex = 2;
			rbHome.Text = "Home";
			rbHome.UseVisualStyleBackColor = true;
			btnOk.Location = new Point(263, 88);
			btnOk.Name = "btnOk";
			btnOk.Size = new Size(75, 23);
			btnOk.TabIndex = 3;
			btnOk.Text = "&OK";
			btnOk.UseVisualStyleBackColor = true;
			btnOk.Click += ButtonOkClicked;
			btnCancel.Location = new Point(344, 88);
			btnCancel.Name = "btnCancel";
			btnCancel.Size = new Size(75, 23);
			btnCancel.TabIndex = 4;
			btnCancel.Text = "Cancel";
			btnCancel.UseVisualStyleBackColor = true;
			btnCancel.Click += ButtonCancelClicked;
			AutoScaleDimensions = new SizeF(6f, 13f);
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new Size(443, 123);
			Controls.Add(btnCancel);
			Controls.Add(btnOk);
			Controls.Add(rbHome);
			Controls.Add(rbBusiness);
			Controls.Add(lblSelectAddress);
			FormBorderStyle = FormBorderStyle.FixedSingle;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = GetLocalizedText(3630);
			StartPosition = FormStartPosition.CenterParent;
			Text = GetLocalizedText(3680);
			ResumeLayout(false);
			PerformLayout();
		}

		private static string GetLocalizedText(int id)
		{
			return Resources2.StringTable.ps(id);
		}
	}
}
