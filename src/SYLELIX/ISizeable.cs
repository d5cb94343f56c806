using UnityEngine;

namespace SYLELIX
{
	/// <summary>
	/// An object with a footprint size, used to lay out groups.
	/// </summary>
	public interface ISizeable
	{
		Vector2 Size { get; }
	}
}
