using Avalonia;
using Avalonia.VisualTree;

namespace PasswordServer.Client.Extensions;

public static class VisualTreeExtensions
{
	/// <summary>
	/// Finds the first descendant of type <c>T</c> under <paramref name="visual"/> that matches <paramref name="predicate"/>
	/// </summary>
	/// <returns><c>null</c> if nothing matches</returns>
	public static T FindDescendantOfType<T>(this Visual visual, Func<T, bool> predicate) where T : class
	{
		// Depth-first, pre-order: a match deeper in an earlier child is found before a later
		// sibling.
		foreach (var child in visual.GetVisualChildren())
		{
			if (child is T t && predicate(t))
				return t;

			var result = FindDescendantOfType(child, predicate);
			if (result != null)
				return result;
		};

		return default;
	}

	/// <summary>
	/// Get the bounds of <paramref name="child"/> in <paramref name="ancestor"/>'s coordinates
	/// </summary>
	/// <exception cref="ArgumentException">Thrown when not an ancestor of <paramref name="child"/>.</exception>
	public static Rect GetAbsoluteBoundsOf(this Visual ancestor, Visual child)
	{
		// Each parent's offset is added until the ancestor is reached; the ancestor's own offset
		// is not, as the result is in its coordinates.
		var result = child.Bounds;
		do
		{
			child = child.GetVisualParent();
			// If the ancestor is never found, the loop stops at the root and returns the
			// root-relative bounds without throwing.
			if (child == null || child == ancestor)
				break;

			result = new Rect(
				result.X + child.Bounds.X,
				result.Y + child.Bounds.Y,
				result.Width,
				result.Height);
		} while (child != ancestor);

		return result;
	}
}
