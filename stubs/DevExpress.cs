// Stand-in for the DevExpress XtraEditors controls that the host's custom-table forms are made of.
using System.Windows.Forms;

namespace DevExpress.XtraEditors
{
    /// <summary>An editor control holding one value.</summary>
    public class BaseEdit : Control
    {
        public object EditValue { get; set; }
    }

    /// <summary>A combo box of check boxes; its Text is the text of the checked items.</summary>
    public class CheckedComboBoxEdit : BaseEdit
    {
    }

    public class XtraUserControl : UserControl
    {
    }
}
