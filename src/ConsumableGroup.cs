/*
 * An ItemGroup subclass that adds only an empty public constructor.
 */
using UnityEngine;

public class ConsumableGroup : ItemGroup
{
	public ConsumableGroup ()
	{
	}
}
