using UnityEngine;

[System.Serializable]
[CreateAssetMenu(fileName = "LevelXEnemies", menuName = "Enemy/List", order = 2)]
public class EnemyList : ScriptableObject
{
    [SerializeField]
    private GameObject[] enemies;

    public GameObject GetEnemy(int index)
    {
        return enemies[index];
    }

    public GameObject GetRandomEnemy()
    {
        // The upper bound of the int Range is exclusive, so every entry can be drawn.
        return enemies[Random.Range(0, enemies.Length)];
    }
}
