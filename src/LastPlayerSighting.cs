/*
 * Stores the last place the player was seen and alerts every EnemyAI under a container object when
 * a sighting is reported.
 */
using System.Linq;
using UnityEngine;

public class LastPlayerSighting : MonoBehaviour
{
    public Vector3 position = new Vector3();

    public void SawPlayerAt(Vector3 position, EnemyAI enemyAI)
    {
        // Repeat reports of the same position send no signal; the container is taken as the
        // grandparent of the enemy's transform.
        if (this.position != position)
        {
            this.position = position;
            var container = enemyAI.transform.parent.parent.gameObject;
            SendSignal(container);
        }
    }

    public void SawPlayerAt(Vector3 position, Transform enemiesContainer)
    {
        // This overload signals every time and leaves the stored position unchanged.
        SendSignal(enemiesContainer.gameObject);
    }

    private static void SendSignal(GameObject enemiesContainer)
    {
        var enemies = enemiesContainer.GetComponentsInChildren<EnemyAI>()
            .Select((enemy) => enemy.GetComponent<EnemyAI>())
            .Where((enemy) => enemy);

        enemies.ToList().ForEach((enemy) => enemy.SignalPlayerPresence());
    }


}
