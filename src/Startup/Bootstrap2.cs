/*
 * Forwards to StartupInitializer.Initialize; because the static constructor also calls Initialize,
 * the first direct call to Initialize reaches it twice.
 */
namespace Startup
{
    internal static class Bootstrap2
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static Bootstrap2() { Initialize(); }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void Initialize() { StartupInitializer.Initialize(); }

    }

}
