using System.Globalization;
using UnityEngine;

/// <summary>
/// Health of the player or a bot in an offline match.
/// </summary>
public class PlayerHealth2 : MonoBehaviour
{
    public float currentHealth = 100;

    /// <summary>
    /// The payload is "damage,weaponId,slot", or "damage,weaponId" from an explosion.
    /// </summary>
    public void ReceiveDamage(string data)
    {
        string[] parts = data.Split(',');
        currentHealth -= float.Parse(parts[0], CultureInfo.InvariantCulture);
        if (currentHealth <= 0)
        {
            currentHealth = 0;
            // Only the player (the one with PlayerShooting2) ends a zombie match.
            if (SinglePlayerGameManager.Instance && GetComponent<PlayerShooting2>())
            {
                SinglePlayerGameManager.Instance.gameOver = true;
            }
        }
    }
}
