using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// On each enemy prefab: the enemy's stats and the display of its health.
/// </summary>
public class Enemy : MonoBehaviour
{
    [SerializeField]
    private Stats stats;
    [SerializeField]
    private Text healthDisplay;

    void Awake()
    {
        stats.RefillHealth();
        UpdateHealthDisplay();
    }

    public Stats GetStats()
    {
        return stats;
    }

    public void UpdateHealthDisplay()
    {
        healthDisplay.text = stats.GetHealth() + "\n" + stats.GetMaxHealth();
    }
}
