using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Resources;
using System.Runtime.CompilerServices;

namespace Properties
{
	[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0"), DebuggerNonUserCode]
	internal class Resources2
	{
		private static object resourceMan;

		private static object resourceCulture;

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal Resources2()
		{
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static ResourceManager ResourceManager
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				if (Resources2.resourceMan == null)
				{
					Resources2.resourceMan = new ResourceManager("", Resources2.GetTypeFromHandle(typeof(Resources2).TypeHandle).Assembly);
				}
				return (ResourceManager)Resources2.resourceMan;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static CultureInfo GetCulture()
		{
			return (CultureInfo)Resources2.resourceCulture;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetCulture(object culture)
		{
			Resources2.resourceCulture = culture;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Icon GetPrimaryIcon()
		{
			return (Icon)Resources2.GetResourceObject(Resources2.GetResourceManager(), Resources2.GetResourceString(4422), Resources2.resourceCulture);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Icon GetSecondaryIcon()
		{
			return (Icon)Resources2.GetResourceObject(Resources2.GetResourceManager(), Resources2.GetResourceString(4444), Resources2.resourceCulture);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Type GetTypeFromHandle(RuntimeTypeHandle handle)
		{
			return Type.GetTypeFromHandle(handle);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetResourceManager()
		{
			return Resources2.ResourceManager;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetResourceString(int id)
		{
			return global::Resources2.StringTable.GetString(id);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetResourceObject(object resourceManager, object name, object culture)
		{
			return ((ResourceManager)resourceManager).GetObject((string)name, (CultureInfo)culture);
		}
	}
}
