/*
 * Stores the starting positions of the btn objects on Awake and scales their x by how much the
 * screen aspect exceeds the w:h aspect. Pressing U reapplies the scaling.
 */
using UnityEngine;

public class Resizer : MonoBehaviour {
    public GameObject[] btn;
    Vector3[] vbtn;
    float cw;
    float ch;
    float ck;
    public float w = 4;
    public float h = 3;
    float k = 1;

    public void ResizeGUI() {
        k = w / h;
        cw = Screen.width;
        ch = Screen.height;
        ck = cw / ch;
        for(int i = 0; i < btn.Length; i++) {
            // With w=4 and h=3 on a 16:9 screen, x is multiplied by 1.778 / 1.333 ≈ 1.33.
            btn[i].transform.position = new Vector3(vbtn[i].x * ck / k, vbtn[i].y, vbtn[i].z);
        }
    }

    public void Awake() {
        vbtn = new Vector3[btn.Length];
        for (int i = 0; i < btn.Length; i++) {
            vbtn[i] = btn[i].transform.position;
        }
        ResizeGUI();
    }

    public void Update() {
        if (Input.GetKeyDown(KeyCode.U)) ResizeGUI();
    }

}
