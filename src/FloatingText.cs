using UnityEngine;

/// <summary>
/// A score label that drifts down for one second, then destroys itself.
/// </summary>
public class FloatingText : MonoBehaviour
{
    private float floatTimer;                   //czas ruchu elementu
    private float multiplier;                   //mnoznik dystansu przesuniecia floating elementu - zaleznie od wielkoscu ekranu

    /// <summary>
    /// Initialization
    /// </summary>
    void Start()
    {
        // Lifetime in seconds.
        floatTimer = 1f;
        //przypisanie zalezności wysokości floatingowych elementow od wielkości ekranu
        multiplier = Screen.height / 5;
    }

    /// <summary>
    /// Handle floating and removal
    /// </summary>
    void Update()
    {
        //ustalenie wektora ruchu
        transform.Translate(Vector3.down * Time.deltaTime * multiplier);
        //odlicznie czasu ruchu
        floatTimer -= Time.deltaTime;
        // Destroyed on the first frame the timer reaches zero or below.
        if (floatTimer <= 0)
            Destroy(gameObject);
    }
}
