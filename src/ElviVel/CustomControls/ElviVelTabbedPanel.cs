/*
 * A WinForms TabControl subclass whose creation override only runs the base behavior.
 */
using Act.Shared.ComponentModel;
using System.Windows.Forms;

namespace ElviVel.CustomControls
{
    internal class ElviVelTabbedPanel : TabControl
    {
        protected override void OnCreateControl()
        {
            base.OnCreateControl();
        }
    }
}
