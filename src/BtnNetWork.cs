/*
 * Select button in a group: selecting it swaps in the selected sprite and tells every button
 * listed in networkBtns to show the unselected one.
 */
using UnityEngine;
using UnityEngine.UI;

public class BtnNetWork : MonoBehaviour
{
    public bool defaultState;
    public Sprite unSelectBtn;
    public Sprite selectBtn;
    public GameObject[] networkBtns;

    private Image img;

    void Start ()
    {
        img = transform.GetComponent<Image>();
        if (defaultState) ChangeBtnState(true);
    }

    public void ChangeBtnState(bool selected)
    {
        if (selected)
        {
            img.sprite = selectBtn;
            for (int i = 0; i < networkBtns.Length; i++)
            {
                networkBtns[i].transform.GetComponent<BtnNetWork>().ChangeBtnState(false);
            }
        }
        else
        {
            // img is null until Start runs, so a deselect call that arrives earlier changes
            // nothing.
            if(img) img.sprite = unSelectBtn;
        }
    }
}
