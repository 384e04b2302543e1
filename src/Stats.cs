/*
 * Holds a fighter's health, maximum health, attack and block. Damage passes through block first,
 * and healing is capped at the maximum.
 */
using UnityEngine;

[System.Serializable]
public class Stats
{
    /// <summary>
    /// Not serialized, so it stays 0 until RefillHealth sets it to maxHealth.
    /// </summary>
    private int health;
    [SerializeField]
    private int maxHealth;

    public int attack;
    public int block;

    public void RefillHealth()
    {
        health = maxHealth;
    }

    public int TakeDamage(int initdamage, bool damageBlock = false)
    {
        // Block absorbs first. Block 3 against a hit of 5 deals 2. Against a hit of 2 it deals 0
        // and, with damageBlock, leaves block 1. A hit equal to block takes the else branch and
        // leaves block 0.
        int damage = initdamage - block;
        if (damage > 0)
        {
            if (damageBlock)
                block = 0;
            health -= damage;
            Debug.Log("Took " + damage + " damage");
            return damage;
        }
        else
        {
            if (damageBlock)
            {
                block = block - initdamage;
            }
            Debug.Log("Took 0 damage");
            return 0;
        }
    }

    public void AddHealth(int amount)
    {
        health += amount;
        // Only the upper bound is enforced, so damage through negative amounts can take health
        // below zero.
        if(health > maxHealth)
        {
            health = maxHealth;
        }
    }

    public int GetHealth()
    {
        return health;
    }
    public int GetMaxHealth()
    {
        return maxHealth;
    }

    public Stats DeepCopy()
    {
        // Copies all four fields into a new instance, including the non-serialized current health.
        Stats n = new Stats
        {
            attack = attack,
            block = block,
            maxHealth = maxHealth,
            health = health
        };
        return n;
    }
}
