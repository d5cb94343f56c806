using UnityEngine;

namespace SYLELIX
{
	/// <summary>
	/// Base of the screens that UI.Show switches between; UILoader lists the scene's views.
	/// </summary>
	public class UIView : MonoBehaviour
	{
	}
}
