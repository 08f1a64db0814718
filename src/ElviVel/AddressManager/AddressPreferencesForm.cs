/*
 * Builds a small preferences dialog: a group box holding two mutually exclusive radio buttons, a
 * checkbox, and OK and Cancel buttons. The constructor lays everything out through
 * InitializeComponent, which makes every property assignment through the static helpers at the
 * bottom of the class; each helper casts an object argument to a WinForms type and touches one
 * member. Control names, captions and the form title come from an integer-keyed string table, and
 * the icon comes from the form's ComponentResourceManager. The choice lives in the public
 * controls, so calling code reads or presets them around showing the form.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace ElviVel.AddressManager
{
	public class AddressPreferencesForm : Form
	{
		private IContainer components;

		private GroupBox groupBox1;

		/// <summary>
		/// Public so code outside the form can read or set Checked; because both radio buttons sit
		/// in the same group box, checking one clears the other.
		/// </summary>
		public RadioButton rbHomeAddress;

		public RadioButton rbBusinessAddress;

		/// <summary>
		/// Public for the same reason as the radio buttons; it sits directly on the form, outside
		/// the group box.
		/// </summary>
		public CheckBox ckbUpdateAddressLabelAutomatically;

		private Button btnOK;

		private Button btnCancel;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public AddressPreferencesForm()
		{
			this.InitializeComponent();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void btnOK_Click(object sender, EventArgs e)
		{
			// Setting DialogResult on a form shown with ShowDialog ends the modal loop and returns
			// OK, so no explicit Close is needed.
			AddressPreferencesForm.SetDialogResult(this, DialogResult.OK);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void btnCancel_Click(object sender, EventArgs e)
		{
			// Closing a form shown with ShowDialog makes it return DialogResult.Cancel.
			AddressPreferencesForm.CloseForm(this);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void Dispose(bool disposing)
		{
			// The container is released only on an explicit Dispose, not from the finalizer path,
			// and only if it was ever created.
			if (disposing && this.components != null)
			{
				AddressPreferencesForm.DisposeObject(this.components);
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Layout is suspended on the group box and the form before children are added and
		/// positioned. It is resumed with false and then run once by PerformLayout, so a single
		/// pass happens after every property is set. The business button is placed to the left (x
		/// 48) of the home button (x 193) and gets tab index 0.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void InitializeComponent()
		{
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(AddressPreferencesForm.GetTypeFromHandle(typeof(AddressPreferencesForm).TypeHandle));
			this.groupBox1 = new GroupBox();
			this.rbHomeAddress = new RadioButton();
			this.rbBusinessAddress = new RadioButton();
			this.ckbUpdateAddressLabelAutomatically = new CheckBox();
			this.btnOK = new Button();
			this.btnCancel = new Button();
			AddressPreferencesForm.SuspendControlLayout(this.groupBox1);
			AddressPreferencesForm.SuspendFormLayout(this);
			AddressPreferencesForm.AddControl(AddressPreferencesForm.GetChildControls(this.groupBox1), this.rbHomeAddress);
			AddressPreferencesForm.AddControl(AddressPreferencesForm.GetChildControls(this.groupBox1), this.rbBusinessAddress);
			AddressPreferencesForm.SetLocation(this.groupBox1, new Point(12, 35));
			AddressPreferencesForm.SetControlName(this.groupBox1, AddressPreferencesForm.GetResourceString(3976));
			AddressPreferencesForm.SetSize(this.groupBox1, new Size(368, 58));
			AddressPreferencesForm.SetTabIndex(this.groupBox1, 3);
			AddressPreferencesForm.SetGroupTabStop(this.groupBox1, false);
			AddressPreferencesForm.SetText(this.groupBox1, AddressPreferencesForm.GetResourceString(3998));
			AddressPreferencesForm.SetAutoSize(this.rbHomeAddress, true);
			AddressPreferencesForm.SetLocation(this.rbHomeAddress, new Point(193, 22));
			AddressPreferencesForm.SetControlName(this.rbHomeAddress, AddressPreferencesForm.GetResourceString(4044));
			AddressPreferencesForm.SetSize(this.rbHomeAddress, new Size(94, 17));
			AddressPreferencesForm.SetTabIndex(this.rbHomeAddress, 1);
			AddressPreferencesForm.SetRadioTabStop(this.rbHomeAddress, true);
			AddressPreferencesForm.SetText(this.rbHomeAddress, AddressPreferencesForm.GetResourceString(4074));
			AddressPreferencesForm.SetUseVisualStyleBackColor(this.rbHomeAddress, true);
			AddressPreferencesForm.SetAutoSize(this.rbBusinessAddress, true);
			AddressPreferencesForm.SetLocation(this.rbBusinessAddress, new Point(48, 22));
			AddressPreferencesForm.SetControlName(this.rbBusinessAddress, AddressPreferencesForm.GetResourceString(4102));
			AddressPreferencesForm.SetSize(this.rbBusinessAddress, new Size(108, 17));
			AddressPreferencesForm.SetTabIndex(this.rbBusinessAddress, 0);
			AddressPreferencesForm.SetRadioTabStop(this.rbBusinessAddress, true);
			AddressPreferencesForm.SetText(this.rbBusinessAddress, AddressPreferencesForm.GetResourceString(4140));
			AddressPreferencesForm.SetUseVisualStyleBackColor(this.rbBusinessAddress, true);
			AddressPreferencesForm.SetAutoSize(this.ckbUpdateAddressLabelAutomatically, true);
			AddressPreferencesForm.SetLocation(this.ckbUpdateAddressLabelAutomatically, new Point(12, 12));
			AddressPreferencesForm.SetControlName(this.ckbUpdateAddressLabelAutomatically, AddressPreferencesForm.GetResourceString(4176));
			AddressPreferencesForm.SetSize(this.ckbUpdateAddressLabelAutomatically, new Size(199, 17));
			AddressPreferencesForm.SetTabIndex(this.ckbUpdateAddressLabelAutomatically, 2);
			AddressPreferencesForm.SetText(this.ckbUpdateAddressLabelAutomatically, AddressPreferencesForm.GetResourceString(4248));
			AddressPreferencesForm.SetUseVisualStyleBackColor(this.ckbUpdateAddressLabelAutomatically, true);
			AddressPreferencesForm.SetLocation(this.btnOK, new Point(220, 106));
			AddressPreferencesForm.SetControlName(this.btnOK, AddressPreferencesForm.GetResourceString(4324));
			AddressPreferencesForm.SetSize(this.btnOK, new Size(75, 23));
			AddressPreferencesForm.SetTabIndex(this.btnOK, 4);
			AddressPreferencesForm.SetText(this.btnOK, AddressPreferencesForm.GetResourceString(4342));
			AddressPreferencesForm.SetUseVisualStyleBackColor(this.btnOK, true);
			AddressPreferencesForm.AddClickHandler(this.btnOK, new EventHandler(this.btnOK_Click));
			AddressPreferencesForm.SetLocation(this.btnCancel, new Point(301, 106));
			AddressPreferencesForm.SetControlName(this.btnCancel, AddressPreferencesForm.GetResourceString(3592));
			AddressPreferencesForm.SetSize(this.btnCancel, new Size(75, 23));
			AddressPreferencesForm.SetTabIndex(this.btnCancel, 4);
			AddressPreferencesForm.SetText(this.btnCancel, AddressPreferencesForm.GetResourceString(4356));
			AddressPreferencesForm.SetUseVisualStyleBackColor(this.btnCancel, true);
			AddressPreferencesForm.AddClickHandler(this.btnCancel, new EventHandler(this.btnCancel_Click));
			AddressPreferencesForm.SetAutoScaleDimensions(this, new SizeF(6f, 13f));
			AddressPreferencesForm.SetAutoScaleMode(this, AutoScaleMode.Font);
			AddressPreferencesForm.SetClientSize(this, new Size(388, 141));
			AddressPreferencesForm.AddControl(AddressPreferencesForm.GetFormControls(this), this.btnCancel);
			AddressPreferencesForm.AddControl(AddressPreferencesForm.GetFormControls(this), this.btnOK);
			AddressPreferencesForm.AddControl(AddressPreferencesForm.GetFormControls(this), this.groupBox1);
			AddressPreferencesForm.AddControl(AddressPreferencesForm.GetFormControls(this), this.ckbUpdateAddressLabelAutomatically);
			AddressPreferencesForm.SetIcon(this, (Icon)AddressPreferencesForm.GetResourceObject(componentResourceManager, AddressPreferencesForm.GetResourceString(112)));
			AddressPreferencesForm.SetFormName(this, AddressPreferencesForm.GetResourceString(4374));
			AddressPreferencesForm.SetStartPosition(this, FormStartPosition.CenterParent);
			AddressPreferencesForm.SetText(this, AddressPreferencesForm.GetResourceString(1630));
			AddressPreferencesForm.ResumeControlLayout(this.groupBox1, false);
			AddressPreferencesForm.PerformControlLayout(this.groupBox1);
			AddressPreferencesForm.ResumeFormLayout(this, false);
			AddressPreferencesForm.PerformFormLayout(this);
		}

		/// <summary>
		/// Like every helper below, this casts its object argument, so passing the wrong type
		/// throws InvalidCastException at the cast.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetDialogResult(object form, DialogResult dialogResult)
		{
			((Form)form).DialogResult = dialogResult;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void CloseForm(object form)
		{
			((Form)form).Close();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void DisposeObject(object disposable)
		{
			((IDisposable)disposable).Dispose();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Type GetTypeFromHandle(RuntimeTypeHandle handle)
		{
			return Type.GetTypeFromHandle(handle);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SuspendControlLayout(object control)
		{
			((Control)control).SuspendLayout();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SuspendFormLayout(object form)
		{
			((Control)form).SuspendLayout();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetChildControls(object control)
		{
			return ((Control)control).Controls;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AddControl(object controls, object control)
		{
			((Control.ControlCollection)controls).Add((Control)control);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetLocation(object control, Point location)
		{
			((Control)control).Location = location;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetResourceString(int id)
		{
			// The integer is a key into the string table, not a value; the result is returned as
			// object and cast to string by SetText or SetControlName.
			return Resources2.StringTable.GetString(id);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetControlName(object control, object name)
		{
			((Control)control).Name = (string)name;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetSize(object control, Size size)
		{
			((Control)control).Size = size;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetTabIndex(object control, int tabIndex)
		{
			((Control)control).TabIndex = tabIndex;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetGroupTabStop(object groupBox, bool tabStop)
		{
			((GroupBox)groupBox).TabStop = tabStop;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetText(object control, object text)
		{
			((Control)control).Text = (string)text;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetAutoSize(object control, bool autoSize)
		{
			((Control)control).AutoSize = autoSize;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetRadioTabStop(object radioButton, bool tabStop)
		{
			((RadioButton)radioButton).TabStop = tabStop;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetUseVisualStyleBackColor(object button, bool useVisualStyleBackColor)
		{
			((ButtonBase)button).UseVisualStyleBackColor = useVisualStyleBackColor;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AddClickHandler(object control, object handler)
		{
			((Control)control).Click += (EventHandler)handler;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetAutoScaleDimensions(object form, SizeF dimensions)
		{
			((ContainerControl)form).AutoScaleDimensions = dimensions;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetAutoScaleMode(object form, AutoScaleMode mode)
		{
			((ContainerControl)form).AutoScaleMode = mode;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetClientSize(object form, Size size)
		{
			((Form)form).ClientSize = size;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetFormControls(object form)
		{
			return ((Control)form).Controls;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetResourceObject(object resourceManager, object name)
		{
			// Looks the name up for the current UI culture; the caller casts the result to Icon.
			return ((ResourceManager)resourceManager).GetObject((string)name);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetIcon(object form, object icon)
		{
			((Form)form).Icon = (Icon)icon;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetFormName(object form, object name)
		{
			((Control)form).Name = (string)name;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetStartPosition(object form, FormStartPosition position)
		{
			((Form)form).StartPosition = position;
		}

		/// <summary>
		/// Passing false leaves pending layout unperformed; the matching PerformControlLayout call
		/// runs it.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ResumeControlLayout(object control, bool performLayout)
		{
			((Control)control).ResumeLayout(performLayout);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void PerformControlLayout(object control)
		{
			((Control)control).PerformLayout();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ResumeFormLayout(object form, bool performLayout)
		{
			((Control)form).ResumeLayout(performLayout);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void PerformFormLayout(object form)
		{
			((Control)form).PerformLayout();
		}
	}
}
