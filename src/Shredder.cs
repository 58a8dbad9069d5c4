using UnityEngine;

/// <summary>
/// Destroys everything that reaches it except the player head, which keeps the player alive.
/// </summary>
public class Shredder : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D collider)
    {
        //process all except player head
        if (!collider.name.Equals("Player Head"))
            Destroy(collider.gameObject);   //destroy element
    }
}
