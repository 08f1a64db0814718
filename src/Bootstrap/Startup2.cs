/*
 * The static constructor runs Start on the class's first use, and Start calls a LicenseActivation
 * method that can also be called directly.
 */
using System.Runtime.CompilerServices;
namespace Bootstrap
{
    internal static class Startup2
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        static Startup2()
        {
            Start();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void Start()
        {
            Licensing2.LicenseActivation.kLjw4iIsCLsZtxc4lksN0j();
        }
    }
}
