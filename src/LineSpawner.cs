using UnityEngine;

/// <summary>
/// Scene singleton above the top of the screen; spawns lines of blocks as its children and moves
/// them down while the run is active.
/// </summary>
public class LineSpawner : MonoBehaviour
{
    public static LineSpawner instance;

    [SerializeField] private GameObject[] lines;    //line prefabs
    [SerializeField] private float lineSpeed = 2f;  //speed of the lines
    [SerializeField] private float lineGap = 3f;    //distance between lines

    public bool specialBlockSpawned { get; set; }   //special block flag of the newest line
    public int linesSpawned { get; private set; }   //count of spawned lines
    public bool speedUp { get; set; }               //speed block flag
    public float speedUpTimer { get; set; }         //speed block timer

    private Transform lastLine;                     //newest line

    private void Awake()
    {
        if (instance == null)
            instance = this;
        else if (instance != this)
            Destroy(gameObject);
    }

    private void Update()
    {
        HandleSpeedUp();

        if (GameLogicManager.instance.gameActive)
        {
            MoveLines();
            // A new line comes when the newest one is a gap away.
            if (lastLine == null || transform.position.y - lastLine.position.y >= lineGap)
                SpawnLine();
        }
    }

    /// <summary>
    /// Spawn random line
    /// </summary>
    private void SpawnLine()
    {
        lastLine = Instantiate(lines[Random.Range(0, lines.Length)], transform).transform;
        specialBlockSpawned = false;
        linesSpawned++;
    }

    /// <summary>
    /// Move lines down, twice as fast while speed up
    /// </summary>
    private void MoveLines()
    {
        float speed = speedUp ? lineSpeed * 2 : lineSpeed;
        foreach (Transform line in transform)
            line.Translate(Vector3.down * Time.deltaTime * speed);
    }

    /// <summary>
    /// Handle speed up time
    /// </summary>
    private void HandleSpeedUp()
    {
        if (speedUp)
        {
            speedUpTimer -= Time.deltaTime;

            if (speedUpTimer <= 0)
                speedUp = false;
        }
    }
}
