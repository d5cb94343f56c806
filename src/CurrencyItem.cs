/*
 * A serializable pair of a currency type and an amount.
 */
using UnityEngine;

[System.Serializable]
public class CurrencyItem
{
	public CurrencyType Type;
	public float Value;
}
