// Stand-in for the two UFPS components the scripts use: only their called members.
using UnityEngine;

public class vp_DamageHandler : MonoBehaviour
{
    public float MaxHealth;
    public float CurrentHealth;

    void Awake()
    {
        CurrentHealth = MaxHealth;
    }

    public void Die()
    {
        CurrentHealth = 0;
    }
}

public class vp_MuzzleFlash : MonoBehaviour
{
    /// <summary>
    /// Only logs here; UFPS shows the flash.
    /// </summary>
    public void Shoot() => Debug.Log(gameObject.name + ": muzzle flash");
}
