using UnityEngine;

/// <summary>
/// Handles one collectible block; blockType must match one of the strings checked in HandleBlock,
/// otherwise touching it changes nothing but is still destroyed while size stays above zero.
/// </summary>
public class Block : MonoBehaviour
{
    [SerializeField] private string blockType;  //type of block

    private TextMesh textPoints;                //points text of the block
    private int points;                         //counter points

    /// <summary>
    /// Initialization
    /// </summary>
    void Start()
    {
        // Points are rolled once at spawn, so the value shown never changes afterwards.
        InitPoints();
    }

    /// <summary>
    /// Enter trigger handle block
    /// </summary>
    /// <param name="collider"></param>
    private void OnTriggerEnter2D(Collider2D collider)
    {
        //filter head part of the trigger
        if (collider.name.Equals("Player Head"))
        {
            // Only the collider named exactly "Player Head" counts; body parts passing through are
            // ignored.
            HandleBlock();
        }
    }

    /// <summary>
    /// Init points for block bublle
    /// </summary>
    private void InitPoints()
    {
        //red or green block
        if (blockType.Equals("Red") || blockType.Equals("Green"))
        {
            //pobranie obiektu z komponetem tekstu
            textPoints = gameObject.GetComponentInChildren<TextMesh>();
            //generowanie punktow
            points = Random.Range(1, Mathf.Clamp(LineSpawner.instance.linesSpawned, 0, 10));
            //wpisanie punktow w tekst
            textPoints.text = points.ToString();
        }
    }

    /// <summary>
    /// Green type handle
    /// </summary>
    private void GreenBlock()
    {
        //zliczanie pkt w grze
        GameLogicManager.instance.gameScore += points;
        // Score is added even with the shield up; only the size change is skipped.
        GameUIManager.instance.UpdateGameScoreText();
        //animacja wygenerowanego elementu w zaleznosci od liczby pkt
        GameUIManager.instance.GreenFloatingText(points, transform);
        //jezeli tarcza nie jest aktywna
        if (!Player.instance.shieldUp)
            //aktualizacja punktow dla gracza
            Player.instance.playerSize += points;
    }

    /// <summary>
    /// Red block type handle
    /// </summary>
    private void RedBlock()
    {
        //wyswietlenie animacji dla wygenerowanego elementu w zaleznosci od liczby pkt
        GameUIManager.instance.RedFloatingText(points, transform);
        //jezeli tarcza nie jest aktywna
        if (!Player.instance.shieldUp)
            //aktualizacja punktow dla gracza
            Player.instance.playerSize -= points;
    }

    /// <summary>
    /// Double block type handle 
    /// </summary>
    private void DoubleBlock()
    {
        //zliczanie pkt w grze
        GameLogicManager.instance.gameScore += Player.instance.playerSize;
        // Score gains the size before doubling, e.g. size 6 adds 6 to score, then size becomes 12.
        GameUIManager.instance.UpdateGameScoreText();
        //animacja wygenerowanego elementu w zaleznosci od liczby pkt
        GameUIManager.instance.GreenFloatingText(Player.instance.playerSize, transform);
        //jezeli tarcza nie jest aktywna
        if (!Player.instance.shieldUp)
            //zwiekszanie rozmiaru gracza dwukrotnie
            Player.instance.playerSize *= 2;
    }

    /// <summary>
    /// Half block type handle
    /// </summary>
    private void HalfBlock()
    {
        //wyswietlenie animacji dla wygenerowanego elementu w zaleznosci od liczby pkt
        GameUIManager.instance.RedFloatingText(Player.instance.playerSize / 2, transform);
        //jezeli tarcza nie jest aktywna
        if (!Player.instance.shieldUp)
        {
            //dzielennie rozmiaru gracza na 2
            if (Player.instance.playerSize % 2 == 0)
                Player.instance.playerSize /= 2;
            else
                Player.instance.playerSize = Player.instance.playerSize / 2 + 1;
        }
    }

    /// <summary>
    /// Speed block type handle
    /// </summary>
    private void SpeedBlock()
    {
        // The timer is set before the flag so the boost starts with a full three seconds.
        LineSpawner.instance.speedUpTimer = 3f;
        LineSpawner.instance.speedUp = true;
    }

    /// <summary>
    /// Shield block type hanle
    /// </summary>
    private void ShieldBlock()
    {
        // Picking up another shield restarts the timer at three seconds rather than adding to it.
        Player.instance.shieldTimer = 3f;
        Player.instance.shieldUp = true;

        // Sprites are refreshed here because HandleShield only refreshes them when the shield
        // ends.
        Player.instance.HandleShieldSprites();
    }

    /// <summary>
    /// Block type handle
    /// </summary>
    private void HandleBlock()
    {
        //green block
        if (blockType.Equals("Green"))
        {
            // Exactly one handler runs per touch, chosen by exact string match.
            GreenBlock();
        }
        //red block
        else if (blockType.Equals("Red"))
        {
            RedBlock();
        }
        //double block
        else if (blockType.Equals("Double"))
        {
            DoubleBlock();
        }
        else if (blockType.Equals("Half"))
        {
            // Halving rounds up, e.g. 7 becomes 4 and 1 stays 1, so a Half block never drops size
            // to zero.
            HalfBlock();
        }
        else if (blockType.Equals("Speed"))
        {
            SpeedBlock();
        }
        else if (blockType.Equals("Shield"))
        {
            ShieldBlock();
        }


        // #DEATH HANDLE
        //jezeli rozmiar gracza jest mniejszy lub rowny 0
        if (Player.instance.playerSize <= 0 && blockType.Equals("Red"))
        {
            //ustawienie animacji smierci
            gameObject.GetComponent<Animator>().SetTrigger("Hit");
            //koniec gry
            GameLogicManager.instance.EndGame();
        }


        //aktualizacja rozmiaru gracza
        Player.instance.UpdatePlayerSize();

        //niszczenie obiektu bloku
        if (Player.instance.playerSize > 0)
            Destroy(gameObject);
    }

}
