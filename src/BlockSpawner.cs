using UnityEngine;

/// <summary>
/// Each spawner places at most one block: a one in five chance of nothing, otherwise an eighty
/// percent normal block and a twenty percent special one.
/// </summary>
public class BlockSpawner : MonoBehaviour
{
    [SerializeField] private GameObject[] blocks;         //tablica - rodzaje blokow zielony czerwone
    [SerializeField] private GameObject[] specialBlocks;  //tablica - specjalne bloki

    void Start()
    {
        // The integer Range excludes its upper bound, so values run 0 to 4.
        int random = Random.Range(0, 5);
        //losowanie liczby i jezeli losowanie sie uda gracz dostanie bloki
        if (random < 4)
        {
            //losowanie czy zespawnuje sie specjalny blok
            int randomSpecial = Random.Range(0, 10);

            //jezeli 0-7 zwyke bloki
            if (randomSpecial < 8)
                SpawnBlock();
            //jezeli 8-9 specjalny blok
            else
                SpawnSpecialBlock();
        }
    }

    /// <summary>
    /// Spawning usual blocks - debuf/buff
    /// </summary>
    private void SpawnBlock()
    {
        //choose random block with debuf/buff
        int randomIndex = Random.Range(0, blocks.Length);
        // The block is parented to the spawner, so it moves and is removed along with it.
        Instantiate(blocks[randomIndex], transform);
    }

    /// <summary>
    /// Spawning special blocks - shield/speed
    /// </summary>
    private void SpawnSpecialBlock()
    {
        //jeżeli wykonana linia nie ma specjalnego bloku
        if (!LineSpawner.instance.specialBlockSpawned)
        {
            //losowanie specjalnego bloku
            int randomIndex = Random.Range(0, specialBlocks.Length);
            // Only one special block per line; if one is already there this spawner stays empty.
            Instantiate(specialBlocks[randomIndex], transform);
            //flaga specjal bloku
            LineSpawner.instance.specialBlockSpawned = true;
        }
    }
}
