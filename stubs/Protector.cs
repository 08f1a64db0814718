// Stand-in for the runtime of the code protector that the shipped add-on was built with. It is
// compiled into the add-on, because some of its members are parts of the add-on's partial classes.
// - Its hooks (start-up, licence activation, instance registration) do nothing.
// - Its string tables give "#" + id for each hidden string: the strings stay hidden, so a
//   marker naming the entry is all they give.
// - ButtonImages' texts give "#" + member name; its images are blank placeholders.
using System.Drawing;

internal static class Resources2
{
    internal static class StringTable
    {
        internal static string ps(int id) => "#" + id;
        internal static object GetString(int id) => ps(id);
    }
}

internal static class StringResources
{
    internal static object GetString(int id) => "#" + id;
}

internal static class StartupInitializer
{
    internal static void Initialize() { }
}

namespace j
{
    internal static class Bootstrapper
    {
        internal static void kLjw4iIsCLsZtxc4lksN0j() { }
    }
}

namespace Licensing2
{
    internal static class LicenseActivation
    {
        internal static void kLjw4iIsCLsZtxc4lksN0j() { }
    }
}

namespace Startup
{
    internal static class Initializer
    {
        internal static void NoOpHook() { }
    }
}

namespace Bootstrap
{
    internal static class Loader
    {
        internal static void Prepare() { }
    }

    partial class Bootstrapper
    {
        private static void RegisterInstance(object instance) { }
    }
}

namespace App.Startup
{
    internal static class StartupHelper
    {
        internal static void WarmUp() { }
    }

    internal static class HostServices
    {
        internal static void Initialize() { }
    }
}

namespace ElviVel
{
    internal static class ResourceTable
    {
        internal static string hh(int id) => "#" + id;
    }

    partial class ProgressWindow
    {
        private static void ao(object instance) { }
    }

    partial class ScriptManager
    {
        private static void az(object instance) { }
    }
}

namespace ElviVel.ActPlugin
{
    internal static class ResourceStrings
    {
        internal static class StringTable
        {
            internal static object amc(int id) => Get(id);
            internal static string Get(int id) => "#" + id;
        }
    }

    internal static class ButtonImages
    {
        private static readonly Image errorImage = new Bitmap(32, 32);
        private static readonly Image successImage = new Bitmap(32, 32);
        private static readonly Image logoImage = new Bitmap(211, 59);
        private static readonly Icon dashboardIcon = Icon.FromHandle(new Bitmap(16, 16).GetHicon());

        internal static object LoadRootMenuName() => "#LoadRootMenuName";
        internal static object LoadRootCommandName() => "#LoadRootCommandName";
        internal static object LoadImporterCommandName() => "#LoadImporterCommandName";
        internal static object LoadImporterButtonText() => "#LoadImporterButtonText";
        internal static object LoadDashboardCommandPrefix() => "#LoadDashboardCommandPrefix";
        internal static object LoadDashboardIconSource() => dashboardIcon;
        internal static object LoadLogoImageSource() => logoImage;
        internal static Image GetErrorImage() => errorImage;
        internal static Image GetSuccessImage() => successImage;
        internal static string GetSchemaText() => "#GetSchemaText";
    }

    partial class SchemaImporterForm
    {
        private static void InitializeForm(object instance) { }
    }
}

namespace ElviVel.AddressGlobal
{
    partial class AddressTypeSelectorForm
    {
        private static void iv(object instance) { }
    }

    partial class ConfigurationItem
    {
        private static void le(object instance) { }
    }

    partial class AddressTableManager
    {
        private static void InitializeInstance(object instance) { }
    }
}

namespace ElviVel.TitleChanger
{
    internal static class ResourceStrings
    {
        internal static object GetString(int id) => "#" + id;
    }

    partial class TitleChanger
    {
        private static void RegisterInstance(object instance) { }
    }
}

namespace ConfigStorage
{
    partial class ConfigurationStore
    {
        private static void kh(object instance) { }
    }
}

namespace ALLAVEL
{
    partial class CustomFilterCriteria
    {
        private static void InitializeInstance(object instance) { }
    }
}

namespace ALLAVEL.MSWordProcessor
{
    partial class WordManager
    {
        private static void InitializeInstance(object instance) { }
    }
}

namespace Norreren.Utilities.CTM
{
    partial class Logger
    {
        private static void InitializeInstance(object instance) { }
    }
}
