/*
 * When this object is destroyed, it marks the parent ScoreForDestroy as a center shot and kills
 * the parent vp_DamageHandler.
 */
using UnityEngine;

public class CenterShot : MonoBehaviour {
    void OnDestroy()
    {
        var dh    = GetComponentInParent<vp_DamageHandler>();
        var score = GetComponentInParent<ScoreForDestroy>();
        if (score != null)
            score.centerShot = true;
        if (dh != null)
            dh.Die();
    }
}
