/*
 * Instantiates tetromino prefabs under gameParent at the tage marker's position, rotation and
 * scale. It also spawns clear effects at chosen marker objects. The static TetrisNext always holds
 * the index of the piece that will spawn next.
 */
using UnityEngine;

public class SpawnTetromino : MonoBehaviour
{
    //生成新的方块位置
    public GameObject tage;
    //生成方块放置的父物体
    public GameObject gameParent;
    //生成方块
    public GameObject[] gameObjects;
    //消除特效的父物体
    public GameObject[] specialEffects;
    //消除特效
    public GameObject specialE;
    //方块种类
    public static int TetrisNext;

    // Use this for initialization
    void Start()
    {
        // Random.Range with int arguments excludes the upper bound, so the index is 0 to
        // gameObjects.Length - 1.
        TetrisNext = Random.Range(0, gameObjects.Length);
    }

    // Update is called once per frame
    void Update()
    {
    }

    //生成方块
    public void NewTetromino()
    {
        GameObject gameO =
            Instantiate(gameObjects[TetrisNext], tage.transform.position, tage.transform.rotation);
        gameO.transform.parent = gameParent.transform;
        gameO.transform.localScale = tage.transform.localScale;
        // The next piece is picked only after the current one spawns, so TetrisNext keeps naming
        // the upcoming piece.
        TetrisNext = Random.Range(0, gameObjects.Length);
    }

    //生成特效
    public void SpecialEffect(int i)
    {
        // An index past the end of specialEffects spawns nothing.
        if (i <= specialEffects.Length - 1)
        {
            GameObject sE = Instantiate(specialE,
                new Vector3(specialEffects[i].transform.localPosition.x, specialEffects[i].transform.position.y,
                    specialEffects[i].transform.position.z), specialEffects[i].transform.rotation);
            // The effect is parented under this spawner and scaled like the tage marker.
            sE.transform.parent = gameObject.transform;
            sE.transform.localScale = tage.transform.localScale;
        }
    }
}
