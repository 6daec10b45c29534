/*
 * Tracks the barricade's health and armor, mirrors both into UI fill bars, and ends the game
 * through GameController once health reaches zero. Hits that arrive within 0.05 seconds of each
 * other are summed and applied as a single blow. After that blow, a red overlay fades out over
 * about one second.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class Barricade : MonoBehaviour
{
    public float maxHP;
    public float hp;

    public float maxArmor;
    public float armor;

    public Image barHealth;
    public Image barArmor;

    public Image redEffect;

    float timerSound = 0;
    Coroutine refEffectAnimation;
    float pendingDamage;

    public float armorValue = 75f;

    public float HP
    {
        get
        {
            return hp;
        }
        set
        {
            hp = value;
            barHealth.fillAmount = hp / maxHP;
            if (hp <= 0)
            {
                GameController.Instance.GameOverNow();
            }
        }
    }

    public float ARMOR
    {
        get
        {
            return armor;
        }
        set
        {
            armor = value;
            barArmor.fillAmount = armor / maxArmor;
        }
    }
    void Start()
    {
        HP = maxHP;
        timerSound = 0;
    }

    public void GetDamage(float _damage)
    {
        if(refEffectAnimation != null)
            StopCoroutine(refEffectAnimation);
        // Each call restarts the coroutine with the running total, so hits landing inside the 0.05
        // second window are merged. The total resets only when a coroutine survives its wait.
        refEffectAnimation = StartCoroutine(GetDamageLater(pendingDamage += _damage));
    }

    IEnumerator GetDamageLater(float damage)
    {      
        yield return new WaitForSeconds(0.05f);
        pendingDamage = 0;
        if (ARMOR > 0)
        {
            // While armor remains, only the part above armorValue percent reaches health. With
            // armorValue 75 and 20 damage, HP drops by 5 and armor by 15.
            HP -= damage * (1f - armorValue / 100);
            ARMOR -= damage * 0.75f;
        }
        else HP -= damage;
        redEffect.color = Color.white;
        for (int i = 0; i < 10; i++)
        {
            redEffect.color = new Color(1, 1, 1, 0.1f * (10 - i));
            yield return new WaitForSeconds(0.1f);
        }
    }
    private void Update()
    {
        if (timerSound > 0)
        {
            timerSound -= Time.deltaTime;
        }
    }
}
