/*
 * Keeps a balance and a cap increase for each currency type, reads them from saved storage on
 * initialize, and writes them back when a balance changes by a whole unit. Spending, gaining and
 * checking all read through Get and write through Set. Set clamps the new balance to the current
 * cap, which is the configured base plus the stored increase, then raises OnValueChanged and
 * saves. Settings are found by the same enum index as balances, and a default setting is returned
 * when none exists at that index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SYLELIX;
using UnityEngine;

public class Currency : SingletonMono<Currency>
{
	public Action<CurrencyType, float> OnNotEnough;
	public Action<CurrencyType, float> OnValueChanged;

	[SerializeField] List<CurrencyData> Values = new List<CurrencyData>();
	[SerializeField] List<CurrencySetting> Settings = new List<CurrencySetting>();

	void Save()
	{
		Saver.SetList("CURRENCY", Values);
	}

	[Serializable]
	class CurrencyData
	{
		public CurrencyType Type;
		public float Value;
		public float CapIncrease;
	}

	protected override void OnInitialize()
	{
		Persist();
		
		// GetValue indexes this list by (int)type, so one entry per enum value is built here
		// before the saved list is read into it.
		Values = Util.GetEnumValues<CurrencyType>().Select(o => new CurrencyData() {Type = o}).ToList();
		
		Saver.GetList("CURRENCY", Values);
	}

	public static void Reset()
	{
		Instance.Values = Util.GetEnumValues<CurrencyType>().Select(o => new CurrencyData() {Type = o}).ToList();
		Saver.Delete("CURRENCY");
	}

	public static bool Spend(CurrencyItem c)
	{
		return Spend(c.Type, c.Value);
	}

	public static void Gain(CurrencyItem c)
	{
		Gain(c.Type, c.Value);
	}

	public static bool HasEnough(CurrencyItem c)
	{
		return HasEnough(c.Type, c.Value);
	}
	
	public static bool Spend(CurrencyType type, float value)
	{
		// A failed spend reports only the shortfall: a balance of 30 against a cost of 50 passes
		// 20 to OnNotEnough.
		if (Get(type) >= value)
		{
			Set(type, Get(type) - value);
			return true;
		}

		if (Instance.OnNotEnough != null)
			Instance.OnNotEnough(type, value - Get(type));
		return false;
	}

	public static void Gain(CurrencyType type, float value)
	{
		Set(type, Get(type) + value);
	}

	public static bool HasEnough(CurrencyType type, float value)
	{
		return Get(type) >= value;
	}

	public static float Get(CurrencyType type)
	{
		return GetValue(type).Value;
	}

	public static float GetCap(CurrencyType type)
	{
		return GetSetting(type).CapBase + GetValue(type).CapIncrease;
	}

	public static bool IncreaseCap(CurrencyType type, float value)
	{
		var max = GetSetting(type).CapMax;
		var baseCap = GetSetting(type).CapBase;

		if (!HasMaxCap(type))
		{
			var increase = GetValue(type).CapIncrease;
			// The increase is clamped so the cap never passes CapMax. With CapBase 100, CapMax
			// 250, a stored increase of 120 and value 50, the result is clamp(170, 0, 150) = 150
			// and the cap is 250. The same amount is also added to the balance.
			GetValue(type).CapIncrease = Mathf.Clamp(increase + value, 0, max - baseCap);
			Gain(type, value);
			return true;
		}

		return false;
	}

	public static bool HasMaxCap(CurrencyType type)
	{
		return GetCap(type) >= GetSetting(type).CapMax;
	}

	public static CurrencySetting GetSetting(CurrencyType type)
	{
		// An index past the configured list yields a fresh default setting rather than throwing.
		return Instance.Settings.HasIndex((int) type) ? Instance.Settings[(int) type] : new CurrencySetting();
	}
	
	static CurrencyData GetValue(CurrencyType type)
	{
		return Instance.Values[(int) type];
	}

	static void Set(CurrencyType type, float value)
	{
		Instance.set(type, value);
	}

	void set(CurrencyType type, float value)
	{
		var data = GetValue(type);
		var cap = GetCap(type);

		// A cap of zero or less counts as no cap, and int.MaxValue becomes the upper bound.
		// Negative results become 0.
		value = Mathf.Clamp(value, 0, cap > 0 ? cap : int.MaxValue);
		
		float old = data.Value;
		
		data.Value = value;

		// Only whole-unit changes notify and save. Going from 10.2 to 10.4 rounds to 10 both
		// times, so nothing fires and nothing is written, although the new value is still held in
		// memory.
		if (old.Round(0) != value.Round(0))
		{
			if (OnValueChanged != null)
				OnValueChanged(type, value);
			
			Save();
		}
	}

	public static Sprite GetIcon(CurrencyType type)
	{
		return GetSetting(type).Icon;
	}

	public static Color GetColor(CurrencyType type)
	{
		return GetSetting(type).Color;
	}
}
