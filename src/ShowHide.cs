/*
 * Each frame, btn1 and btn2 are shown while any non-null menu object is active and hidden
 * otherwise. SetActive is called only when a button's state differs.
 */
using UnityEngine;

public class ShowHide : MonoBehaviour {
    public GameObject[] menu;

    public GameObject btn1;
    public GameObject btn2;

    bool open;
    int i;

    void Update() {
        open = false;
        foreach (GameObject g in menu)
        {
            if (g != null)
            {
                if (g.activeSelf) open = true;
            }
        }

        if (open)
        {
            if (!btn1.activeSelf) btn1.SetActive(true);
            if (!btn2.activeSelf) btn2.SetActive(true);
        }
        else
        {
            if (btn1.activeSelf) btn1.SetActive(false);
            if (btn2.activeSelf) btn2.SetActive(false);
        }
    }

}
