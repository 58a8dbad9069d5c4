using UnityEngine;

/// <summary>
/// Spinning hazard that ends the run on head contact unless the shield is up.
/// </summary>
public class Saw : MonoBehaviour
{
    private void Update()
    {
        // 120 degrees per second, clockwise.
        transform.Rotate(Vector3.back * Time.deltaTime * 120);
    }

    private void OnTriggerEnter2D(Collider2D collider)
    {
        //filterof players head part
        if (collider.name.Equals("Player Head"))
        {
            SawDeath();
        }
    }

    /// <summary>
    /// Saw kill player
    /// </summary>
    private void SawDeath()
    {
        //if shield is not active
        if(!Player.instance.shieldUp)
        {
            // With the shield up nothing happens, and the saw does not trigger again until the
            // head leaves and re-enters.
            TriggerSawHit();
            GameLogicManager.instance.EndGame();
        }
    }

    /// <summary>
    /// Trigger hit animation when saw is hit
    /// </summary>
    private void TriggerSawHit()
    {
        gameObject.GetComponent<Animator>().SetTrigger("Saw_Hit");
    }
}
