/*
 * A fixed-size progress dialog, centred on its parent, shows a message label, a contact label and
 * a progress bar. The constructor runs a startup hook and ao on the instance before
 * InitializeComponent builds the controls, which take their names and texts from a string table by
 * index. progressBar1 and lblContact are public, so code outside the form can update them.
 */
namespace ElviVel
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;

    public partial class ProgressWindow : Form
    {
        private IContainer components;
        private Label lblMessage;
        public ProgressBar progressBar1;
        /// <summary>
        /// This label is created with zero width and no text; AutoSize lets it grow once text is
        /// set.
        /// </summary>
        public Label lblContact;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ProgressWindow()
        {
            RunInitialization();
            ao(this);
            InitializeComponent();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ProgressWindow_Load(object sender, EventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ProgressWindow_Shown(object sender, EventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            // InitializeComponent never assigns components, so it stays null here and only the
            // base disposal runs.
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ProgressWindow));
            progressBar1 = new ProgressBar();
            lblMessage = new Label();
            lblContact = new Label();
            SuspendLayout();

            progressBar1.Location = new Point(12, 37);
            progressBar1.Name = GetResourceString(0);
            progressBar1.Size = new Size(443, 23);
            progressBar1.TabIndex = 0;

            lblMessage.AutoSize = true;
            lblMessage.Location = new Point(12, 12);
            lblMessage.Name = GetResourceString(28);
            lblMessage.Size = new Size(105, 13);
            lblMessage.TabIndex = 1;
            lblMessage.Text = GetResourceString(44);

            lblContact.AutoSize = true;
            lblContact.Location = new Point(123, 12);
            lblContact.Name = GetResourceString(88);
            lblContact.Size = new Size(0, 13);
            lblContact.TabIndex = 2;

            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(471, 70);
            Controls.Add(lblContact);
            Controls.Add(lblMessage);
            Controls.Add(progressBar1);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            Icon = (Icon)resources.GetObject(GetResourceString(112));
            MaximizeBox = false;
            MinimizeBox = false;
            Name = GetResourceString(136);
            StartPosition = FormStartPosition.CenterParent;
            Text = GetResourceString(168);
            Load += new EventHandler(ProgressWindow_Load);
            Shown += new EventHandler(ProgressWindow_Shown);
            ResumeLayout(false);
            PerformLayout();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static ProgressWindow()
        {
            Licensing2.LicenseActivation.kLjw4iIsCLsZtxc4lksN0j();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void RunInitialization()
        {
            Startup.Initializer.NoOpHook();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string GetResourceString(int index)
        {
            return Resources2.StringTable.ps(index);
        }
    }
}
