/*
 * A configuration control with two text boxes, each paired with a "Beispiel" link; clicking a link
 * shows an info tooltip next to it, and moving the mouse off that link hides it. All links share
 * one tooltip.
 */
using System.Windows.Forms;

namespace ElviVel.Plugin
{
    public partial class ucConfig : UserControl
    {

        public ucConfig()
        {

            // The designer code never creates the tooltip, so it must exist before
            // InitializeComponent wires up the handlers that use it. It joins components, so
            // Dispose releases it.
            this.components = new System.ComponentModel.Container();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            CheckLicense(this);
            InitializeComponent();
            this.toolTip.ToolTipIcon = System.Windows.Forms.ToolTipIcon.Info;
            this.toolTip.UseAnimation = true;
            this.toolTip.ShowAlways = true;
            // AutomaticDelay is set before the other delays because its setter recomputes them;
            // the next lines then override them with 300000 ms pop and 200 ms initial and reshow.
            this.toolTip.AutomaticDelay = 300000;
            this.toolTip.AutoPopDelay = 300000;
            this.toolTip.InitialDelay = 200;
            this.toolTip.ReshowDelay = 200;
        }

        private void ucConfig_Load(object sender, System.EventArgs e)
        {

        }

        private void btnSampleTitle_MouseHover(object sender, System.EventArgs e)
        {

        }

        private void btnSampleTitle_MouseLeave(object sender, System.EventArgs e)
        {
            toolTip.Hide(btnSampleTitle);
        }

        private void btnSampleTitle_Click(object sender, System.EventArgs e)
        {
            // The 30000 ms duration (30 s) applies to this popup only, and MouseLeave can hide it
            // earlier.
            toolTip.Show("Beispiel für die Anrede", btnSampleTitle, 30000);
        }

        private void btnSampleCompanyName_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            // Same 30 s popup as the title link, anchored to the company-name link.
            toolTip.Show("Beispiel für die Firmierung", btnSampleCompanyName, 30000);
        }

        private void btnSampleCompanyName_MouseLeave(object sender, System.EventArgs e)
        {
            toolTip.Hide(btnSampleCompanyName);
        }
    }
}
