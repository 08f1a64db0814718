/*
 * Splits integers and pointer-sized values into their 16-bit high and low halves. The pointer
 * overloads convert to a 64-bit value, narrow it to int, and go through the Extract methods, which
 * simply forward to GetHighWord and GetLowWord.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;

namespace Geometry
{
	internal static class PointerWords
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetHighWord(int n)
		{
			// Masking after the shift drops sign-extended bits, so the result is always 0 to
			// 65535; for 0x12345678 it gives 0x1234.
			return (n >> 16 & 65535);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetHighWordFromPointer(IntPtr wparam)
		{
			return PointerWords.ExtractHighWord((int)PointerWords.ToInt64(wparam));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetLowWord(int n)
		{
			return n & 65535;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetLowWordFromPointer(IntPtr wparam)
		{
			return PointerWords.ExtractLowWord((int)PointerWords.ToInt64(wparam));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static long ToInt64(IntPtr value)
		{
			return value.ToInt64();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int ExtractHighWord(int n)
		{
			return PointerWords.GetHighWord(n);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int ExtractLowWord(int n)
		{
			return PointerWords.GetLowWord(n);
		}

		internal struct LayoutData
		{
			public Point Origin;

			public Size OriginSize;

			public Point Anchor;

			public Size AnchorSize;

			public Size ThirdSize;
		}
	}
}
