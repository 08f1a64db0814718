using Shared.Licensing;

namespace ElviVel.Plugin
{
    partial class ucConfig
    {
        /// <summary>
        /// Disables the control while the licence is not activated.
        /// </summary>
        private static void CheckLicense(ucConfig control)
        {
            if (!QLicenseManager.GetInstance.IsLicenseActivated())
            {
                control.Enabled = false;
            }
        }
    }
}
