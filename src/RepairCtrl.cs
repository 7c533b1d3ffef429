/*
 * Holds inspector-set values for a repair item: its cost, repair ability and carry amount.
 */
using UnityEngine;

public class RepairCtrl : MonoBehaviour {
	public string name;
	public int shopCost;
	public int repairAbility;
	public int carryAmount;
}
