/*
 * Holds a gas tank's shop, unlock and stat data. The garage display compares tanks by their volume
 * and weight.
 */
using UnityEngine;

public class GasTankCtrl : MonoBehaviour {

    public enum TankType
    {
        SINGLE,
        DOUBLE
    }

    public TankType type;
    public int id;
    public string name;
    public int shopCost;
    public int unlockLevel;
    public bool getting;
    public int volume;
    public int weight;
    public Transform root2;
}
