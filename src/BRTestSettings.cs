/*
 * Stores debug options as a singleton asset: two flags, a field section reference, and a mechanic
 * that has its own enable flag. None of them is read in this file.
 */
using UnityEngine;
using SYLELIX;

public class BRTestSettings : SingletonSO<BRTestSettings> 
{
	public bool playerInvincible = false;
	public bool freeContinues = false;
	public BR_FieldSection testSection;
	public bool testMechanicEnabled = false;
	public SectionMechanic testMechanic;
}
