/*
 * The static constructor runs Initialize, which calls j.Bootstrapper.kLjw4iIsCLsZtxc4lksN0j,
 * before the type is first used; each new instance is handed to RegisterInstance.
 */
using System;
using System.Runtime.CompilerServices;
namespace Bootstrap {
    internal partial class Bootstrapper {
        private static Boolean touched;
        /// <summary>
        /// Touch has an empty body; calling it only forces the static constructor, and so
        /// Initialize, to run first.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void Touch() {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Bootstrapper() {
            RegisterInstance(this);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        static Bootstrapper() {
            Initialize();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void Initialize() {
            j.Bootstrapper.kLjw4iIsCLsZtxc4lksN0j();
        }
    }
}
