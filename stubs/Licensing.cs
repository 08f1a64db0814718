// Stand-in for the licence server's client. This machine has no licence server, so the licence is
// never activated: there is no key, setting or switch that changes that.
namespace Shared.Licensing
{
    public class QLicenseManager
    {
        private static readonly QLicenseManager instance = new QLicenseManager();

        private QLicenseManager()
        {
        }

        public static QLicenseManager GetInstance => instance;

        public void Initialize()
        {
        }

        public bool IsLicenseActivated() => false;
    }
}
