/*
 * Counts remaining down each frame and destroys its object at zero.
 */
using UnityEngine;

public class DestroyAfterTimer : MonoBehaviour
{
    public float remaining;

    void Update()
    {
        remaining -= Time.deltaTime;
        if (remaining <= 0)
            Destroy(gameObject);
    }
}
