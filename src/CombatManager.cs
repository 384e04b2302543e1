using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Runs fights: it makes the enemy, draws the hands and plays each turn of the combat board.
/// </summary>
public class CombatManager : BoardInteraction
{
    [SerializeField]
    private Board board;
    [SerializeField]
    private Transform enemyParent;
    [SerializeField]
    private Text attackDisplay;

    private Enemy enemy;

    /// <summary>
    /// list picks an enemy list and index an enemy in it, with -1 meaning random.
    /// </summary>
    public void CreateEnemy(int list, int index = -1)
    {
        EnemyList enemies = PlayerManager.instance.GetEnemyPrefabLists(list);
        GameObject newEnemy = Instantiate(index == -1 ? enemies.GetRandomEnemy() : enemies.GetEnemy(index));
        newEnemy.transform.SetParent(enemyParent, false);
        enemy = newEnemy.GetComponent<Enemy>();
    }

    public IEnumerator InitCombat()
    {
        attackDisplay.text = string.Empty;
        yield return StartCoroutine(PlayerManager.instance.DrawHand());
    }

    public Board GetBoard()
    {
        return board;
    }

    // Shows the attack that is about to grow by amount.
    public IEnumerator AttackAnimation(int amount)
    {
        attackDisplay.text = (PlayerManager.instance.GetStats().attack + amount).ToString();
        yield return StartCoroutine(AnimationManager.instance.AnimateScale(0.2f, attackDisplay.transform, 1.5f, 1));
    }

    public override IEnumerator ActivateBoard(Board board)
    {
        PlayerManager.instance.SetAnimating(true);
        Stats player = PlayerManager.instance.GetStats();

        yield return StartCoroutine(board.Transmute());
        yield return StartCoroutine(PlayerManager.instance.ActivateAllTalismansAndAttack(board));

        enemy.GetStats().TakeDamage(player.attack);
        enemy.UpdateHealthDisplay();
        player.attack = 0;
        attackDisplay.text = string.Empty;
        // The board empties first, so that no talisman stays lit for the empty board.
        board.Empty(true);
        PlayerManager.instance.TalismansEndAttack();

        if (enemy.GetStats().GetHealth() <= 0)
        {
            Destroy(enemy.gameObject);
            PlayerManager.instance.SetAnimating(false);
            // EndCombat deactivates this object, which ends the turn here.
            PlayerManager.instance.EndCombat();
            yield break;
        }

        // The cards left in the hand become block before the enemy hits back.
        yield return StartCoroutine(PlayerManager.instance.BlockWithCardsInHand());
        player.TakeDamage(enemy.GetStats().attack, true);
        PlayerManager.instance.UpdatePlayerDisplays();

        yield return StartCoroutine(PlayerManager.instance.DrawHand());
        PlayerManager.instance.SetAnimating(false);
    }

    public override void UpdateHighlights(Board board)
    {
        PlayerManager.instance.UpdateTalismanHighlights(board);
    }
}
