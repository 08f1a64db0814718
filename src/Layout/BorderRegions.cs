/*
 * Derives thin strips and small squares along the border of a stored rectangle: edges are 6 pixels
 * thick and corners are 12 by 12. Each getter starts from the copy of the bounds returned by
 * GetBounds and overwrites only the coordinates it needs, so the stored rectangle never changes.
 */
using System.Drawing;
using System.Runtime.CompilerServices;

namespace Layout
{
	internal struct BorderRegions
	{
		private Rectangle _clientBounds;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public BorderRegions(Rectangle clientBounds)
		{
			this._clientBounds = clientBounds;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Rectangle GetBounds()
		{
			return this._clientBounds;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Rectangle GetBottomEdge()
		{
			Rectangle result = this.GetBounds();
			// The +1 moves the strip one pixel down, so for bounds (0,0,100,80) it spans Y 75 to
			// 81, ending one past the original Bottom.
			result.Y = result.Bottom - 6 + 1;
			result.Height = 6;
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Rectangle GetBottomRightCorner()
		{
			Rectangle result = this.GetBounds();
			result.Y = result.Bottom - 12 + 1;
			result.Height = 12;
			// X is computed from Width, not Right, so a width of 100 gives X 89, measured from an
			// origin of 0.
			result.X = result.Width - 12 + 1;
			result.Width = 12;
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Rectangle GetTopEdge()
		{
			Rectangle result = this.GetBounds();
			result.Height = 6;
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Rectangle GetTopRightCorner()
		{
			Rectangle result = this.GetBounds();
			result.Height = 12;
			result.X = result.Width - 12 + 1;
			result.Width = 12;
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Rectangle GetLeftEdge()
		{
			Rectangle result = this.GetBounds();
			result.Width = 6;
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Rectangle GetBottomLeftCorner()
		{
			Rectangle result = this.GetBounds();
			result.Width = 12;
			// Y likewise comes from Height, not Bottom, so a height of 80 gives Y 69.
			result.Y = result.Height - 12 + 1;
			result.Height = 12;
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Rectangle GetRightEdge()
		{
			Rectangle result = this.GetBounds();
			result.X = result.Right - 6 + 1;
			result.Width = 6;
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Rectangle GetTopLeftCorner()
		{
			Rectangle result = this.GetBounds();
			result.Width = 12;
			result.Height = 12;
			return result;
		}
	}
}
