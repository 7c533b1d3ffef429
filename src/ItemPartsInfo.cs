/*
 * Holds inspector-set data for one robot part: its name, id, unlock level, getting flag, slot type
 * and starting stat values.
 */
using UnityEngine;
public class ItemPartsInfo : MonoBehaviour {
    public enum PartsType { BODY, ARM, LEG }
    public string name;
    public int id;
    public int unlockLevel;
    public bool getting;
    public PartsType partsType;
    public int beginHp;
    public int beginDef;
    public int beginSpeed;
    public int beginMagnet;
    public int beginTemp;
    public int beginPower;
    public int beginRange;
    public int beginDash;
}
