using System;
using System.Windows.Forms;

/// <summary>
/// An inherited TabControl with no visual representation
/// of the tabs.
/// </summary>
public class TablessControl : TabControl
{
    public TablessControl()
    {
        InitializeComponent();
    }

    #region Overridden WndProc

    /// <summary>
    /// Overrides the base WndProc to step through the message chain.
    /// </summary>
    /// <param name="msg">A ref param of type
    /// <see cref="Message"/>.</param>
    protected override void WndProc(ref Message msg)
    {
        // Hide the tab headers outside the designer by answering
        // the adjust-rect request ourselves.
        if (msg.Msg == 0x1328 && !this.DesignMode)
        {
            // Handling the message without calling the base leaves the display rectangle
            // unadjusted, so pages fill the control; in design mode the base still runs and
            // headers stay visible.
            msg.Result = new IntPtr(1);
        }
        else
        {
            base.WndProc(ref msg);
        }
    }

    #endregion

    #region Methods

    private void InitializeComponent()
    {
        this.SuspendLayout();
        this.ResumeLayout(false);
    }

    #endregion
}
