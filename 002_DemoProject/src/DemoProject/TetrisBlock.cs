using UnityEngine;
using System;

namespace DemoProject
{
    
    /// <summary>
    /// Expects to sit on the piece's root object, named as Instantiate names a clone of the I, J,
    /// L, O, S, Z or T prefab, with children named L1 to L4; one board cell equals this object's
    /// localScale.
    /// </summary>
    public class TetrisBlock : MonoBehaviour
    {
        private float height;//方格的高=俯视图宽度
        private float width;//方格的宽=俯视图长度

        /// <summary>
        /// One cell's size, read from this object's localScale in Start; every sideways or downward
        /// step moves the transform by one of its components.
        /// </summary>
        private Vector2 width_height = new Vector2();//1方格的大小

        /// <summary>
        /// Seconds between automatic one-row drops. Start replaces the 0.8 default from the score,
        /// and while carryOut[3] is true Update divides it by ten, so 0.8 becomes 0.08.
        /// </summary>
        private float fallTime = 0.8f;
        /// <summary>
        /// Time.time of the last drop step. It starts at 0, so the first drop comes as soon as
        /// Time.time passes fallTime.
        /// </summary>
        private float previousTime;
        /// <summary>
        /// Built by CheckForLines with one "N_" entry per full row, N being the first slot of the
        /// row above it; rows 3 and 5 give "40_60_". RowDown reads it and sets it back to null.
        /// </summary>
        private string UnderMigration;//下移的字符串

        /// <summary>
        /// Static, so shared by every piece and kept after a piece is destroyed. Slot row*10+column
        /// holds the cell object placed there, or null; the 200 slots cover 20 rows of 10.
        /// </summary>
        private static GameObject[] gridObj = new GameObject[200];//存放放置的方块
        /// <summary>
        /// Filled in Start with the children named L1 to L4; memoryPoint_k is the grid cell of the
        /// k-th of these.
        /// </summary>
        private GameObject l1;
        private GameObject l2;
        private GameObject l3;
        private GameObject l4;
        /// <summary>
        /// Rotation angle in degrees, kept to 0, 90, 180 or 270. It starts at 0, the layout that
        /// the spawn cells in Start describe.
        /// </summary>
        private int conversion;//方块的旋转方向

        private float dengdaiTime;//等待时间
        /// <summary>
        /// Set by CheckForLines once any full row is found; from then on no further drop happens
        /// and RowDown runs, which ends this piece.
        /// </summary>
        private bool dengdaiBool;//是否等代

        //旋转点
        private Vector2Int memoryPoint_1 = new Vector2Int();
        /// <summary>
        /// With memoryPoint_1 above, these hold the column and row of each of the four cells. Row 0
        /// is the bottom, rows 20 and up lie above the board, and a cell's slot in gridObj is
        /// row*10+column.
        /// </summary>
        private Vector2Int memoryPoint_2 = new Vector2Int();
        private Vector2Int memoryPoint_3 = new Vector2Int();
        private Vector2Int memoryPoint_4 = new Vector2Int();
        

        /// <summary>
        /// Prefab spawned in place of each cell that DeleteLine removes.
        /// </summary>
        public GameObject Explode;
        public int lllll;

        /// <summary>
        /// Runs once before the first Update. It must run before any move, since every method below
        /// reads width_height, the memoryPoint fields or the four child references set here.
        /// </summary>
        void Start()
        {

            // localScale is a Vector3; the conversion to Vector2 keeps only x and y, the width and
            // height of one cell.
            width_height = this.transform.localScale;

            // Ten columns and twenty rows of that cell size, so a scale of 0.5 gives 5 by 10.
            width = width_height.x * 10;
            height = width_height.y * 20;


            //分数大于一定值,方块下降速度变快
            int score = int.Parse(TetrisPanel.tetrisScore);
            // The score string must parse as an integer. The interval is fixed here for this
            // piece's whole fall, so a score reached during the fall only takes effect for the
            // next piece. For example, 65 lands in the third band: 0.4 seconds and speed "3".
            if (score < 20)
            {
                fallTime = 0.8f;
                TetrisPanel.tetrisSpeed = "1";
            }
            else if (score >= 20 && score < 50)
            {
                fallTime = 0.6f;
                TetrisPanel.tetrisSpeed = "2";
            }
            else if (score >= 50 && score < 80)
            {
                fallTime = 0.4f;
                TetrisPanel.tetrisSpeed = "3";
            }
            else if (score >= 80 && score < 100)
            {
                fallTime = 0.3f;
                TetrisPanel.tetrisSpeed = "4";
            }
            else if (score >= 100)
            {
                fallTime = 0.2f;
                TetrisPanel.tetrisSpeed = "5";
            }

            // Spawn cells for angle 0, with L1 at column 4, row 20, one row above the top. Each
            // set equals L1's cell plus the child offsets that Conversion writes for angle 0; the
            // J's L4 offset (0, 1), for example, puts that cell at (4, 21). A name matching none
            // of these leaves all four cells at (0, 0).
            if (transform.name == "I(Clone)")
            {
                memoryPoint_1 = new Vector2Int(4, 20);
                memoryPoint_2 = new Vector2Int(5, 20);
                memoryPoint_3 = new Vector2Int(6, 20);
                memoryPoint_4 = new Vector2Int(3, 20);
            }
            if (transform.name == "J(Clone)")
            {
                memoryPoint_1 = new Vector2Int(4, 20);
                memoryPoint_2 = new Vector2Int(5, 20);
                memoryPoint_3 = new Vector2Int(6, 20);
                memoryPoint_4 = new Vector2Int(4, 20 + 1);
            }
            if (transform.name == "L(Clone)")
            {
                memoryPoint_1 = new Vector2Int(4, 20);
                memoryPoint_2 = new Vector2Int(5, 20);
                memoryPoint_3 = new Vector2Int(6, 20);
                memoryPoint_4 = new Vector2Int(4, 20 - 1);
            }
            if (transform.name == "O(Clone)")
            {
                memoryPoint_1 = new Vector2Int(4, 20);
                memoryPoint_2 = new Vector2Int(5, 20);
                memoryPoint_3 = new Vector2Int(5, 20 + 1);
                memoryPoint_4 = new Vector2Int(4, 20 + 1);
            }
            if (transform.name == "S(Clone)")
            {
                memoryPoint_1 = new Vector2Int(4, 20);
                memoryPoint_2 = new Vector2Int(5, 20);
                memoryPoint_3 = new Vector2Int(5, 20 + 1);
                memoryPoint_4 = new Vector2Int(6, 20 + 1);
            }
            // The Z and the L start with cells at row 19 as well as row 20. ValidMove gives them
            // no allowance above the board, so they cannot shift or rotate until the first drop
            // brings every cell below row 20.
            if (transform.name == "Z(Clone)")
            {
                memoryPoint_1 = new Vector2Int(4, 20);
                memoryPoint_2 = new Vector2Int(5, 20);
                memoryPoint_3 = new Vector2Int(5, 20 - 1);
                memoryPoint_4 = new Vector2Int(6, 20 - 1);
            }
            if (transform.name == "T(Clone)")
            {
                memoryPoint_1 = new Vector2Int(4, 20);
                memoryPoint_2 = new Vector2Int(5, 20);
                memoryPoint_3 = new Vector2Int(3, 20);
                memoryPoint_4 = new Vector2Int(4, 20 + 1);
            }

            // GetComponentsInChildren also returns this object's own transform and by default
            // skips inactive children. If two children share a name, the later one in the list
            // wins.
            Transform[] childrenTran = this.GetComponentsInChildren<Transform>();
            foreach (var item in childrenTran)
            {
                if (item.gameObject.name == "L1")
                {
                    l1 = item.gameObject;
                }
                if (item.gameObject.name == "L2")
                {
                    l2 = item.gameObject;
                }
                if (item.gameObject.name == "L3")
                {
                    l3 = item.gameObject;
                }
                if (item.gameObject.name == "L4")
                {
                    l4 = item.gameObject;
                }
            }
        }

        /// <summary>
        /// 网格减
        /// </summary>
        private void GridMinus()
        {
            // Moves only the grid coordinates one column left. The caller shifts the transform by
            // width_height.x itself, and both must change together or the drawn piece and the
            // checked cells drift apart.
            memoryPoint_1.x = memoryPoint_1.x - 1;
            memoryPoint_2.x = memoryPoint_2.x - 1;
            memoryPoint_3.x = memoryPoint_3.x - 1;
            memoryPoint_4.x = memoryPoint_4.x - 1;
        }

        /// <summary>
        /// 网格加
        /// </summary>
        private void GridAdd()
        {
            // Mirror of GridMinus, used for a right move and to undo a failed left move.
            memoryPoint_1.x = memoryPoint_1.x + 1;
            memoryPoint_2.x = memoryPoint_2.x + 1;
            memoryPoint_3.x = memoryPoint_3.x + 1;
            memoryPoint_4.x = memoryPoint_4.x + 1;
        }

        /// <summary>
        /// 网格下
        /// </summary>
        private void GridDown()
        {
            // Row 0 is the bottom, so one step down lowers y; Update pairs this with moving the
            // transform down by width_height.y.
            memoryPoint_1.y = memoryPoint_1.y - 1;
            memoryPoint_2.y = memoryPoint_2.y - 1;
            memoryPoint_3.y = memoryPoint_3.y - 1;
            memoryPoint_4.y = memoryPoint_4.y - 1;
        }

        /// <summary>
        /// 网格上
        /// </summary>
        private void GridUp()
        {
            // Undoes GridDown when the lowered cells fail ValidMove.
            memoryPoint_1.y = memoryPoint_1.y + 1;
            memoryPoint_2.y = memoryPoint_2.y + 1;
            memoryPoint_3.y = memoryPoint_3.y + 1;
            memoryPoint_4.y = memoryPoint_4.y + 1;
        }

        /// <summary>
        /// 旋转方块
        /// </summary>
        private void Conversion()
        {
            // Advances the angle by 90 degrees and wraps 270 back to 0; Reversal steps the same
            // cycle backwards to find the layout to restore.
            if (conversion == 270)
            {
                conversion = 0;
            }
            else
            {
                conversion = conversion + 90;
            }

            if (transform.name == "I(Clone)")
            {
                if (conversion == 0)
                {
                    memoryPoint_1 = new Vector2Int(this.memoryPoint_1.x + 0, this.memoryPoint_1.y + 0);
                    memoryPoint_2 = new Vector2Int(this.memoryPoint_2.x + 1, this.memoryPoint_2.y + 1);
                    memoryPoint_3 = new Vector2Int(this.memoryPoint_3.x + 2, this.memoryPoint_3.y + 2);
                    memoryPoint_4 = new Vector2Int(this.memoryPoint_4.x + -1, this.memoryPoint_4.y + -1);

                    // A child's localPosition is measured in the parent's scaled space, so one
                    // unit here is one cell. The piece's own transform does not move during a
                    // rotation.
                    l1.transform.localPosition = new Vector3(0, 0);
                    l2.transform.localPosition = new Vector3(1, 0);
                    l3.transform.localPosition = new Vector3(2, 0);
                    l4.transform.localPosition = new Vector3(-1, 0);
                }
                else if (conversion == 90)
                {
                    memoryPoint_1 = new Vector2Int(this.memoryPoint_1.x + 0, this.memoryPoint_1.y + 0);
                    memoryPoint_2 = new Vector2Int(this.memoryPoint_2.x + -1, this.memoryPoint_2.y + 1);
                    memoryPoint_3 = new Vector2Int(this.memoryPoint_3.x + -2, this.memoryPoint_3.y + 2);
                    memoryPoint_4 = new Vector2Int(this.memoryPoint_4.x + 1, this.memoryPoint_4.y + -1);

                    l1.transform.localPosition = new Vector3(0, 0);
                    l2.transform.localPosition = new Vector3(0, 1);
                    l3.transform.localPosition = new Vector3(0, 2);
                    l4.transform.localPosition = new Vector3(0, -1);
                }
                else if (conversion == 180)
                {
                    memoryPoint_1 = new Vector2Int(this.memoryPoint_1.x + 0, this.memoryPoint_1.y + 0);
                    memoryPoint_2 = new Vector2Int(this.memoryPoint_2.x + -1, this.memoryPoint_2.y + -1);
                    memoryPoint_3 = new Vector2Int(this.memoryPoint_3.x + -2, this.memoryPoint_3.y + -2);
                    memoryPoint_4 = new Vector2Int(this.memoryPoint_4.x + 1, this.memoryPoint_4.y + 1);

                    l1.transform.localPosition = new Vector3(0, 0);
                    l2.transform.localPosition = new Vector3(-1, 0);
                    l3.transform.localPosition = new Vector3(-2, 0);
                    l4.transform.localPosition = new Vector3(1, 0);
                }
                else if (conversion == 270)
                {
                    memoryPoint_1 = new Vector2Int(this.memoryPoint_1.x + 0, this.memoryPoint_1.y + 0);
                    memoryPoint_2 = new Vector2Int(this.memoryPoint_2.x + 1, this.memoryPoint_2.y + -1);
                    memoryPoint_3 = new Vector2Int(this.memoryPoint_3.x + 2, this.memoryPoint_3.y + -2);
                    memoryPoint_4 = new Vector2Int(this.memoryPoint_4.x + -1, this.memoryPoint_4.y + 1);

                    l1.transform.localPosition = new Vector3(0, 0);
                    l2.transform.localPosition = new Vector3(0, -1);
                    l3.transform.localPosition = new Vector3(0, -2);
                    l4.transform.localPosition = new Vector3(0, 1);
                }
            }

            // L2 is the pivot in every J angle, so memoryPoint_2 never changes. From 0 to 90, L4
            // goes from (0, 1) to (0, -1), a change of (0, -2).
            if (transform.name == "J(Clone)")
            {
                if (conversion == 0)
                {
                    memoryPoint_1 = new Vector2Int(this.memoryPoint_1.x - 1, this.memoryPoint_1.y - 1);
                    memoryPoint_2 = new Vector2Int(this.memoryPoint_2.x + 0, this.memoryPoint_2.y + 0);
                    memoryPoint_3 = new Vector2Int(this.memoryPoint_3.x + 1, this.memoryPoint_3.y + 1);
                    memoryPoint_4 = new Vector2Int(this.memoryPoint_4.x + -2, this.memoryPoint_4.y + 0);

                    l1.transform.localPosition = new Vector3(0, 0);
                    l2.transform.localPosition = new Vector3(1, 0);
                    l3.transform.localPosition = new Vector3(2, 0);
                    l4.transform.localPosition = new Vector3(0, 1);
                }
                else if (conversion == 90)
                {
                    memoryPoint_1 = new Vector2Int(this.memoryPoint_1.x + 1, this.memoryPoint_1.y + -1);
                    memoryPoint_2 = new Vector2Int(this.memoryPoint_2.x + 0, this.memoryPoint_2.y + 0);
                    memoryPoint_3 = new Vector2Int(this.memoryPoint_3.x + -1, this.memoryPoint_3.y + 1);
                    memoryPoint_4 = new Vector2Int(this.memoryPoint_4.x + 0, this.memoryPoint_4.y + -2);

                    l1.transform.localPosition = new Vector3(1, -1);
                    l2.transform.localPosition = new Vector3(1, 0);
                    l3.transform.localPosition = new Vector3(1, 1);
                    l4.transform.localPosition = new Vector3(0, -1);
                }
                else if (conversion == 180)
                {
                    memoryPoint_1 = new Vector2Int(this.memoryPoint_1.x + 1, this.memoryPoint_1.y + 1);
                    memoryPoint_2 = new Vector2Int(this.memoryPoint_2.x + 0, this.memoryPoint_2.y + 0);
                    memoryPoint_3 = new Vector2Int(this.memoryPoint_3.x + -1, this.memoryPoint_3.y + -1);
                    memoryPoint_4 = new Vector2Int(this.memoryPoint_4.x + 2, this.memoryPoint_4.y + 0);

                    l1.transform.localPosition = new Vector3(2, 0);
                    l2.transform.localPosition = new Vector3(1, 0);
                    l3.transform.localPosition = new Vector3(0, 0);
                    l4.transform.localPosition = new Vector3(2, -1);
                }
                else if (conversion == 270)
                {
                    memoryPoint_1 = new Vector2Int(this.memoryPoint_1.x + -1, this.memoryPoint_1.y + 1);
                    memoryPoint_2 = new Vector2Int(this.memoryPoint_2.x + 0, this.memoryPoint_2.y + 0);
                    memoryPoint_3 = new Vector2Int(this.memoryPoint_3.x + 1, this.memoryPoint_3.y + -1);
                    memoryPoint_4 = new Vector2Int(this.memoryPoint_4.x + 0, this.memoryPoint_4.y + 2);

                    l1.transform.localPosition = new Vector3(1, 1);
                    l2.transform.localPosition = new Vector3(1, 0);
                    l3.transform.localPosition = new Vector3(1, -1);
                    l4.transform.localPosition = new Vector3(2, 1);
                }
            }

            // For the L, L2 stays at offset (1, 0) from angle 0 through 180, but the 270 layout
            // puts it at (1, 1). So from 180 to 270 L2's cell rises one row, and L1 goes from (0,
            // 0) to (0, 1) in the same step.
            if (transform.name == "L(Clone)")
            {
                if (conversion == 0)
                {
                    memoryPoint_1 = new Vector2Int(this.memoryPoint_1.x + 0, this.memoryPoint_1.y - 1);
                    memoryPoint_2 = new Vector2Int(this.memoryPoint_2.x + 0, this.memoryPoint_2.y - 1);
                    memoryPoint_3 = new Vector2Int(this.memoryPoint_3.x + 1, this.memoryPoint_3.y + 0);
                    memoryPoint_4 = new Vector2Int(this.memoryPoint_4.x - 1, this.memoryPoint_4.y + 0);

                    l1.transform.localPosition = new Vector3(0, 0);
                    l2.transform.localPosition = new Vector3(1, 0);
                    l3.transform.localPosition = new Vector3(2, 0);
                    l4.transform.localPosition = new Vector3(0, -1);
                }
                else if (conversion == 90)
                {
                    memoryPoint_1 = new Vector2Int(this.memoryPoint_1.x + 1, this.memoryPoint_1.y + -1);
                    memoryPoint_2 = new Vector2Int(this.memoryPoint_2.x + 0, this.memoryPoint_2.y + 0);
                    memoryPoint_3 = new Vector2Int(this.memoryPoint_3.x + -1, this.memoryPoint_3.y + 1);
                    memoryPoint_4 = new Vector2Int(this.memoryPoint_4.x + 2, this.memoryPoint_4.y + 0);

                    l1.transform.localPosition = new Vector3(1, -1);
                    l2.transform.localPosition = new Vector3(1, 0);
                    l3.transform.localPosition = new Vector3(1, 1);
                    l4.transform.localPosition = new Vector3(2, -1);
                }
                else if (conversion == 180)
                {
                    memoryPoint_1 = new Vector2Int(this.memoryPoint_1.x + -1, this.memoryPoint_1.y + 1);
                    memoryPoint_2 = new Vector2Int(this.memoryPoint_2.x + 0, this.memoryPoint_2.y + 0);
                    memoryPoint_3 = new Vector2Int(this.memoryPoint_3.x + 1, this.memoryPoint_3.y + -1);
                    memoryPoint_4 = new Vector2Int(this.memoryPoint_4.x + 0, this.memoryPoint_4.y + 2);

                    l1.transform.localPosition = new Vector3(0, 0);
                    l2.transform.localPosition = new Vector3(1, 0);
                    l3.transform.localPosition = new Vector3(2, 0);
                    l4.transform.localPosition = new Vector3(2, 1);
                }
                else if (conversion == 270)
                {
                    memoryPoint_1 = new Vector2Int(this.memoryPoint_1.x + 0, this.memoryPoint_1.y + 1);
                    memoryPoint_2 = new Vector2Int(this.memoryPoint_2.x + 0, this.memoryPoint_2.y + 1);
                    memoryPoint_3 = new Vector2Int(this.memoryPoint_3.x + -1, this.memoryPoint_3.y + 0);
                    memoryPoint_4 = new Vector2Int(this.memoryPoint_4.x + -1, this.memoryPoint_4.y + -2);

                    l1.transform.localPosition = new Vector3(0, +1);
                    l2.transform.localPosition = new Vector3(1, 1);
                    l3.transform.localPosition = new Vector3(1, 0);
                    l4.transform.localPosition = new Vector3(1, -1);
                }
            }

            // In every angle the four O cells swap among the same four squares; from 0 to 90, L1
            // moves from (0, 0) to (1, 0). The occupied squares never change.
            if (transform.name == "O(Clone)")
            {
                if (conversion == 0)
                {
                    memoryPoint_1 = new Vector2Int(this.memoryPoint_1.x + 0, this.memoryPoint_1.y + -1);
                    memoryPoint_2 = new Vector2Int(this.memoryPoint_2.x + 1, this.memoryPoint_2.y + 0);
                    memoryPoint_3 = new Vector2Int(this.memoryPoint_3.x + 0, this.memoryPoint_3.y + 1);
                    memoryPoint_4 = new Vector2Int(this.memoryPoint_4.x + -1, this.memoryPoint_4.y + 0);

                    l1.transform.localPosition = new Vector3(0, 0);
                    l2.transform.localPosition = new Vector3(1, 0);
                    l3.transform.localPosition = new Vector3(1, 1);
                    l4.transform.localPosition = new Vector3(0, 1);
                }
                else if (conversion == 90)
                {
                    memoryPoint_1 = new Vector2Int(this.memoryPoint_1.x + 1, this.memoryPoint_1.y + 0);
                    memoryPoint_2 = new Vector2Int(this.memoryPoint_2.x + 0, this.memoryPoint_2.y + 1);
                    memoryPoint_3 = new Vector2Int(this.memoryPoint_3.x + -1, this.memoryPoint_3.y + 0);
                    memoryPoint_4 = new Vector2Int(this.memoryPoint_4.x + 0, this.memoryPoint_4.y + -1);

                    l1.transform.localPosition = new Vector3(1, 0);
                    l2.transform.localPosition = new Vector3(1, 1);
                    l3.transform.localPosition = new Vector3(0, 1);
                    l4.transform.localPosition = new Vector3(0, 0);
                }
                else if (conversion == 180)
                {
                    memoryPoint_1 = new Vector2Int(this.memoryPoint_1.x + 0, this.memoryPoint_1.y + 1);
                    memoryPoint_2 = new Vector2Int(this.memoryPoint_2.x + -1, this.memoryPoint_2.y + 0);
                    memoryPoint_3 = new Vector2Int(this.memoryPoint_3.x + 0, this.memoryPoint_3.y + -1);
                    memoryPoint_4 = new Vector2Int(this.memoryPoint_4.x + 1, this.memoryPoint_4.y + 0);

                    l1.transform.localPosition = new Vector3(1, 1);
                    l2.transform.localPosition = new Vector3(0, 1);
                    l3.transform.localPosition = new Vector3(0, 0);
                    l4.transform.localPosition = new Vector3(1, 0);
                }
                else if (conversion == 270)
                {
                    memoryPoint_1 = new Vector2Int(this.memoryPoint_1.x + -1, this.memoryPoint_1.y + 0);
                    memoryPoint_2 = new Vector2Int(this.memoryPoint_2.x + 0, this.memoryPoint_2.y + -1);
                    memoryPoint_3 = new Vector2Int(this.memoryPoint_3.x + 1, this.memoryPoint_3.y + 0);
                    memoryPoint_4 = new Vector2Int(this.memoryPoint_4.x + 0, this.memoryPoint_4.y + 1);

                    l1.transform.localPosition = new Vector3(0, 1);
                    l2.transform.localPosition = new Vector3(0, 0);
                    l3.transform.localPosition = new Vector3(1, 0);
                    l4.transform.localPosition = new Vector3(1, 1);
                }
            }

            // The S has two layouts: 0 and 180 share one and 90 and 270 share the other, so each
            // branch converts from the other layout. From 90 to 180, L4 goes from (0, 2) to (2,
            // 1), a change of (+2, -1).
            if (transform.name == "S(Clone)")
            {
                if (conversion == 0 || conversion == 180)
                {
                    memoryPoint_1 = new Vector2Int(this.memoryPoint_1.x - 1, this.memoryPoint_1.y + 0);
                    memoryPoint_2 = new Vector2Int(this.memoryPoint_2.x + 0, this.memoryPoint_2.y + -1);
                    memoryPoint_3 = new Vector2Int(this.memoryPoint_3.x + 1, this.memoryPoint_3.y + 0);
                    memoryPoint_4 = new Vector2Int(this.memoryPoint_4.x + 2, this.memoryPoint_4.y + -1);

                    l1.transform.localPosition = new Vector3(0, 0);
                    l2.transform.localPosition = new Vector3(1, 0);
                    l3.transform.localPosition = new Vector3(1, 1);
                    l4.transform.localPosition = new Vector3(2, 1);
                }
                else if (conversion == 90 || conversion == 270)
                {
                    memoryPoint_1 = new Vector2Int(this.memoryPoint_1.x + 1, this.memoryPoint_1.y + 0);
                    memoryPoint_2 = new Vector2Int(this.memoryPoint_2.x + 0, this.memoryPoint_2.y + 1);
                    memoryPoint_3 = new Vector2Int(this.memoryPoint_3.x + -1, this.memoryPoint_3.y + 0);
                    memoryPoint_4 = new Vector2Int(this.memoryPoint_4.x + -2, this.memoryPoint_4.y + 1);

                    l1.transform.localPosition = new Vector3(1, 0);
                    l2.transform.localPosition = new Vector3(1, 1);
                    l3.transform.localPosition = new Vector3(0, 1);
                    l4.transform.localPosition = new Vector3(0, 2);
                }
            }

            // The Z likewise switches between two layouts. Going from 90 or 270 to 0 or 180, L4
            // moves from (1, 1) to (2, -1), a change of (+1, -2).
            if (transform.name == "Z(Clone)")
            {
                if (conversion == 0 || conversion == 180)
                {
                    memoryPoint_1 = new Vector2Int(this.memoryPoint_1.x + 0, this.memoryPoint_1.y + 1);
                    memoryPoint_2 = new Vector2Int(this.memoryPoint_2.x + 1, this.memoryPoint_2.y + 0);
                    memoryPoint_3 = new Vector2Int(this.memoryPoint_3.x + 0, this.memoryPoint_3.y + -1);
                    memoryPoint_4 = new Vector2Int(this.memoryPoint_4.x + 1, this.memoryPoint_4.y + -2);

                    l1.transform.localPosition = new Vector3(0, 0);
                    l2.transform.localPosition = new Vector3(1, 0);
                    l3.transform.localPosition = new Vector3(1, -1);
                    l4.transform.localPosition = new Vector3(2, -1);
                }
                else if (conversion == 90 || conversion == 270)
                {
                    memoryPoint_1 = new Vector2Int(this.memoryPoint_1.x + 0, this.memoryPoint_1.y + -1);
                    memoryPoint_2 = new Vector2Int(this.memoryPoint_2.x + -1, this.memoryPoint_2.y + 0);
                    memoryPoint_3 = new Vector2Int(this.memoryPoint_3.x + 0, this.memoryPoint_3.y + 1);
                    memoryPoint_4 = new Vector2Int(this.memoryPoint_4.x + -1, this.memoryPoint_4.y + 2);

                    l1.transform.localPosition = new Vector3(0, -1);
                    l2.transform.localPosition = new Vector3(0, 0);
                    l3.transform.localPosition = new Vector3(1, 0);
                    l4.transform.localPosition = new Vector3(1, 1);
                }
            }

            // The T turns around L1, which stays at (0, 0), so memoryPoint_1 is unchanged. From 0
            // to 90, L4 moves from (0, 1) to (-1, 0), a change of (-1, -1).
            if (transform.name == "T(Clone)")
            {
                if (conversion == 0)
                {
                    memoryPoint_1 = new Vector2Int(this.memoryPoint_1.x + 0, this.memoryPoint_1.y + 0);
                    memoryPoint_2 = new Vector2Int(this.memoryPoint_2.x + 1, this.memoryPoint_2.y + 1);
                    memoryPoint_3 = new Vector2Int(this.memoryPoint_3.x + -1, this.memoryPoint_3.y + -1);
                    memoryPoint_4 = new Vector2Int(this.memoryPoint_4.x + -1, this.memoryPoint_4.y + 1);

                    l1.transform.localPosition = new Vector3(0, 0);
                    l2.transform.localPosition = new Vector3(1, 0);
                    l3.transform.localPosition = new Vector3(-1, 0);
                    l4.transform.localPosition = new Vector3(0, 1);
                }
                else if (conversion == 90)
                {
                    memoryPoint_1 = new Vector2Int(this.memoryPoint_1.x + 0, this.memoryPoint_1.y + 0);
                    memoryPoint_2 = new Vector2Int(this.memoryPoint_2.x + -1, this.memoryPoint_2.y + 1);
                    memoryPoint_3 = new Vector2Int(this.memoryPoint_3.x + 1, this.memoryPoint_3.y + -1);
                    memoryPoint_4 = new Vector2Int(this.memoryPoint_4.x + -1, this.memoryPoint_4.y + -1);

                    l1.transform.localPosition = new Vector3(0, 0);
                    l2.transform.localPosition = new Vector3(0, 1);
                    l3.transform.localPosition = new Vector3(0, -1);
                    l4.transform.localPosition = new Vector3(-1, 0);
                }
                else if (conversion == 180)
                {
                    memoryPoint_1 = new Vector2Int(this.memoryPoint_1.x + 0, this.memoryPoint_1.y + 0);
                    memoryPoint_2 = new Vector2Int(this.memoryPoint_2.x + -1, this.memoryPoint_2.y + -1);
                    memoryPoint_3 = new Vector2Int(this.memoryPoint_3.x + 1, this.memoryPoint_3.y + 1);
                    memoryPoint_4 = new Vector2Int(this.memoryPoint_4.x + 1, this.memoryPoint_4.y + -1);

                    l1.transform.localPosition = new Vector3(0, 0);
                    l2.transform.localPosition = new Vector3(-1, 0);
                    l3.transform.localPosition = new Vector3(1, 0);
                    l4.transform.localPosition = new Vector3(0, -1);
                }
                else if (conversion == 270)
                {
                    memoryPoint_1 = new Vector2Int(this.memoryPoint_1.x + 0, this.memoryPoint_1.y + 0);
                    memoryPoint_2 = new Vector2Int(this.memoryPoint_2.x + 1, this.memoryPoint_2.y + -1);
                    memoryPoint_3 = new Vector2Int(this.memoryPoint_3.x + -1, this.memoryPoint_3.y + 1);
                    memoryPoint_4 = new Vector2Int(this.memoryPoint_4.x + 1, this.memoryPoint_4.y + 1);

                    l1.transform.localPosition = new Vector3(0, 0);
                    l2.transform.localPosition = new Vector3(0, -1);
                    l3.transform.localPosition = new Vector3(0, 1);
                    l4.transform.localPosition = new Vector3(1, 0);
                }
            }

            // The new cells are tested only after the layout has changed. When they fail, Reversal
            // puts the previous angle back, so a blocked rotation leaves no visible change.
            Reversal();
        }

        /// <summary>
        /// 反转方块
        /// </summary>
        private void Reversal()
        {
            if (ValidMove() == false)
            {
                // Same wrap as in Conversion run the other way, so afterwards conversion names the
                // angle being restored.
                if (conversion == 0)
                {
                    conversion = 270;

                }
                else
                {
                    conversion = conversion - 90;
                }

                // Going back from 180 to 90, L3 moves from (-2, 0) to (0, 2), adding (+2, +2).
                if (transform.name == "I(Clone)")
                {
                    if (conversion == 0)
                    {
                        memoryPoint_1 = new Vector2Int(memoryPoint_1.x + 0, memoryPoint_1.y + 0);
                        memoryPoint_2 = new Vector2Int(memoryPoint_2.x + 1, memoryPoint_2.y + -1);
                        memoryPoint_3 = new Vector2Int(memoryPoint_3.x + 2, memoryPoint_3.y + -2);
                        memoryPoint_4 = new Vector2Int(memoryPoint_4.x + -1, memoryPoint_4.y + 1);

                        l1.transform.localPosition = new Vector3(0, 0);
                        l2.transform.localPosition = new Vector3(1, 0);
                        l3.transform.localPosition = new Vector3(2, 0);
                        l4.transform.localPosition = new Vector3(-1, 0);
                    }
                    else if (conversion == 90)
                    {
                        memoryPoint_1 = new Vector2Int(memoryPoint_1.x + 0, memoryPoint_1.y + 0);
                        memoryPoint_2 = new Vector2Int(memoryPoint_2.x + 1, memoryPoint_2.y + 1);
                        memoryPoint_3 = new Vector2Int(memoryPoint_3.x + 2, memoryPoint_3.y + 2);
                        memoryPoint_4 = new Vector2Int(memoryPoint_4.x + -1, memoryPoint_4.y + -1);

                        l1.transform.localPosition = new Vector3(0, 0);
                        l2.transform.localPosition = new Vector3(0, 1);
                        l3.transform.localPosition = new Vector3(0, 2);
                        l4.transform.localPosition = new Vector3(0, -1);
                    }
                    else if (conversion == 180)
                    {
                        memoryPoint_1 = new Vector2Int(memoryPoint_1.x + 0, memoryPoint_1.y + 0);
                        memoryPoint_2 = new Vector2Int(memoryPoint_2.x + -1, memoryPoint_2.y + 1);
                        memoryPoint_3 = new Vector2Int(memoryPoint_3.x + -2, memoryPoint_3.y + 2);
                        memoryPoint_4 = new Vector2Int(memoryPoint_4.x + 1, memoryPoint_4.y + -1);

                        l1.transform.localPosition = new Vector3(0, 0);
                        l2.transform.localPosition = new Vector3(-1, 0);
                        l3.transform.localPosition = new Vector3(-2, 0);
                        l4.transform.localPosition = new Vector3(1, 0);
                    }
                    else if (conversion == 270)
                    {
                        memoryPoint_1 = new Vector2Int(memoryPoint_1.x + 0, memoryPoint_1.y + 0);
                        memoryPoint_2 = new Vector2Int(memoryPoint_2.x + -1, memoryPoint_2.y + -1);
                        memoryPoint_3 = new Vector2Int(memoryPoint_3.x + -2, memoryPoint_3.y + -2);
                        memoryPoint_4 = new Vector2Int(memoryPoint_4.x + 1, memoryPoint_4.y + 1);

                        l1.transform.localPosition = new Vector3(0, 0);
                        l2.transform.localPosition = new Vector3(0, -1);
                        l3.transform.localPosition = new Vector3(0, -2);
                        l4.transform.localPosition = new Vector3(0, 1);
                    }
                }

                // Going back from 90 to 0, L4 moves from (0, -1) to (0, 1), adding (0, +2).
                if (transform.name == "J(Clone)")
                {
                    if (conversion == 0)
                    {
                        memoryPoint_1 = new Vector2Int(memoryPoint_1.x + -1, memoryPoint_1.y + 1);
                        memoryPoint_2 = new Vector2Int(memoryPoint_2.x + 0, memoryPoint_2.y + 0);
                        memoryPoint_3 = new Vector2Int(memoryPoint_3.x + 1, memoryPoint_3.y + -1);
                        memoryPoint_4 = new Vector2Int(memoryPoint_4.x + 0, memoryPoint_4.y + 2);

                        l1.transform.localPosition = new Vector3(0, 0);
                        l2.transform.localPosition = new Vector3(1, 0);
                        l3.transform.localPosition = new Vector3(2, 0);
                        l4.transform.localPosition = new Vector3(0, 1);
                    }
                    else if (conversion == 90)
                    {
                        memoryPoint_1 = new Vector2Int(memoryPoint_1.x + -1, memoryPoint_1.y + -1);
                        memoryPoint_2 = new Vector2Int(memoryPoint_2.x + 0, memoryPoint_2.y + 0);
                        memoryPoint_3 = new Vector2Int(memoryPoint_3.x + 1, memoryPoint_3.y + 1);
                        memoryPoint_4 = new Vector2Int(memoryPoint_4.x + -2, memoryPoint_4.y + 0);

                        l1.transform.localPosition = new Vector3(1, -1);
                        l2.transform.localPosition = new Vector3(1, 0);
                        l3.transform.localPosition = new Vector3(1, 1);
                        l4.transform.localPosition = new Vector3(0, -1);
                    }
                    else if (conversion == 180)
                    {
                        memoryPoint_1 = new Vector2Int(memoryPoint_1.x + 1, memoryPoint_1.y + -1);
                        memoryPoint_2 = new Vector2Int(memoryPoint_2.x + 0, memoryPoint_2.y + 0);
                        memoryPoint_3 = new Vector2Int(memoryPoint_3.x + -1, memoryPoint_3.y + 1);
                        memoryPoint_4 = new Vector2Int(memoryPoint_4.x + 0, memoryPoint_4.y + -2);

                        l1.transform.localPosition = new Vector3(2, 0);
                        l2.transform.localPosition = new Vector3(1, 0);
                        l3.transform.localPosition = new Vector3(0, 0);
                        l4.transform.localPosition = new Vector3(2, -1);
                    }
                    else if (conversion == 270)
                    {
                        memoryPoint_1 = new Vector2Int(memoryPoint_1.x + 1, memoryPoint_1.y + 1);
                        memoryPoint_2 = new Vector2Int(memoryPoint_2.x + 0, memoryPoint_2.y + 0);
                        memoryPoint_3 = new Vector2Int(memoryPoint_3.x + -1, memoryPoint_3.y + -1);
                        memoryPoint_4 = new Vector2Int(memoryPoint_4.x + 2, memoryPoint_4.y + 0);

                        l1.transform.localPosition = new Vector3(1, 1);
                        l2.transform.localPosition = new Vector3(1, 0);
                        l3.transform.localPosition = new Vector3(1, -1);
                        l4.transform.localPosition = new Vector3(2, 1);
                    }
                }

                // Going back from 0 to 270, L4 moves from (0, -1) to (1, -1), adding (+1, 0).
                if (transform.name == "L(Clone)")
                {
                    if (conversion == 0)
                    {
                        memoryPoint_1 = new Vector2Int(memoryPoint_1.x + -1, memoryPoint_1.y + 1);
                        memoryPoint_2 = new Vector2Int(memoryPoint_2.x + 0, memoryPoint_2.y + 0);
                        memoryPoint_3 = new Vector2Int(memoryPoint_3.x + 1, memoryPoint_3.y + -1);
                        memoryPoint_4 = new Vector2Int(memoryPoint_4.x + -2, memoryPoint_4.y + 0);

                        l1.transform.localPosition = new Vector3(0, 0);
                        l2.transform.localPosition = new Vector3(1, 0);
                        l3.transform.localPosition = new Vector3(2, 0);
                        l4.transform.localPosition = new Vector3(0, -1);
                    }
                    else if (conversion == 90)
                    {
                        memoryPoint_1 = new Vector2Int(memoryPoint_1.x + 1, memoryPoint_1.y + -1);
                        memoryPoint_2 = new Vector2Int(memoryPoint_2.x + 0, memoryPoint_2.y + 0);
                        memoryPoint_3 = new Vector2Int(memoryPoint_3.x + -1, memoryPoint_3.y + 1);
                        memoryPoint_4 = new Vector2Int(memoryPoint_4.x + 0, memoryPoint_4.y + -2);

                        l1.transform.localPosition = new Vector3(1, -1);
                        l2.transform.localPosition = new Vector3(1, 0);
                        l3.transform.localPosition = new Vector3(1, 1);
                        l4.transform.localPosition = new Vector3(2, -1);
                    }
                    else if (conversion == 180)
                    {
                        memoryPoint_1 = new Vector2Int(memoryPoint_1.x + 0, memoryPoint_1.y + -1);
                        memoryPoint_2 = new Vector2Int(memoryPoint_2.x + 0, memoryPoint_2.y + -1);
                        memoryPoint_3 = new Vector2Int(memoryPoint_3.x + 1, memoryPoint_3.y + 0);
                        memoryPoint_4 = new Vector2Int(memoryPoint_4.x + 1, memoryPoint_4.y + 2);

                        l1.transform.localPosition = new Vector3(0, 0);
                        l2.transform.localPosition = new Vector3(1, 0);
                        l3.transform.localPosition = new Vector3(2, 0);
                        l4.transform.localPosition = new Vector3(2, 1);
                    }
                    else if (conversion == 270)
                    {
                        memoryPoint_1 = new Vector2Int(memoryPoint_1.x + 0, memoryPoint_1.y + 1);
                        memoryPoint_2 = new Vector2Int(memoryPoint_2.x + 0, memoryPoint_2.y + 1);
                        memoryPoint_3 = new Vector2Int(memoryPoint_3.x + -1, memoryPoint_3.y + 0);
                        memoryPoint_4 = new Vector2Int(memoryPoint_4.x + 1, memoryPoint_4.y + 0);

                        l1.transform.localPosition = new Vector3(0, +1);
                        l2.transform.localPosition = new Vector3(1, 1);
                        l3.transform.localPosition = new Vector3(1, 0);
                        l4.transform.localPosition = new Vector3(1, -1);
                    }
                }

                if (transform.name == "O(Clone)")
                {
                    if (conversion == 0)
                    {
                        memoryPoint_1 = new Vector2Int(memoryPoint_1.x + 0, memoryPoint_1.y + 0);
                        memoryPoint_2 = new Vector2Int(memoryPoint_2.x + 0, memoryPoint_2.y + 0);
                        memoryPoint_3 = new Vector2Int(memoryPoint_3.x + 0, memoryPoint_3.y + 0);
                        memoryPoint_4 = new Vector2Int(memoryPoint_4.x + 0, memoryPoint_4.y + 0);

                        l1.transform.localPosition = new Vector3(0, 0);
                        l2.transform.localPosition = new Vector3(1, 0);
                        l3.transform.localPosition = new Vector3(2, 0);
                        l4.transform.localPosition = new Vector3(0, -1);
                    }
                    else if (conversion == 90)
                    {
                        memoryPoint_1 = new Vector2Int(memoryPoint_1.x + 0, memoryPoint_1.y + 0);
                        memoryPoint_2 = new Vector2Int(memoryPoint_2.x + 0, memoryPoint_2.y + 0);
                        memoryPoint_3 = new Vector2Int(memoryPoint_3.x + 0, memoryPoint_3.y + 0);
                        memoryPoint_4 = new Vector2Int(memoryPoint_4.x + 0, memoryPoint_4.y + 0);

                        l1.transform.localPosition = new Vector3(1, -1);
                        l2.transform.localPosition = new Vector3(1, 0);
                        l3.transform.localPosition = new Vector3(1, 1);
                        l4.transform.localPosition = new Vector3(2, -1);
                    }
                    else if (conversion == 180)
                    {
                        memoryPoint_1 = new Vector2Int(memoryPoint_1.x + 0, memoryPoint_1.y + 0);
                        memoryPoint_2 = new Vector2Int(memoryPoint_2.x + 0, memoryPoint_2.y + 0);
                        memoryPoint_3 = new Vector2Int(memoryPoint_3.x + 0, memoryPoint_3.y + 0);
                        memoryPoint_4 = new Vector2Int(memoryPoint_4.x + 0, memoryPoint_4.y + 0);

                        l1.transform.localPosition = new Vector3(0, 0);
                        l2.transform.localPosition = new Vector3(1, 0);
                        l3.transform.localPosition = new Vector3(2, 0);
                        l4.transform.localPosition = new Vector3(2, 1);
                    }
                    else if (conversion == 270)
                    {
                        memoryPoint_1 = new Vector2Int(memoryPoint_1.x + 0, memoryPoint_1.y + 0);
                        memoryPoint_2 = new Vector2Int(memoryPoint_2.x + 0, memoryPoint_2.y + 0);
                        memoryPoint_3 = new Vector2Int(memoryPoint_3.x + 0, memoryPoint_3.y + 0);
                        memoryPoint_4 = new Vector2Int(memoryPoint_4.x + 0, memoryPoint_4.y + 0);

                        l1.transform.localPosition = new Vector3(0, +1);
                        l2.transform.localPosition = new Vector3(1, 1);
                        l3.transform.localPosition = new Vector3(1, 0);
                        l4.transform.localPosition = new Vector3(1, -1);
                    }
                }

                // These offsets are the same as in Conversion, because with only two layouts,
                // going back to the other layout is the same change as going forward.
                if (transform.name == "S(Clone)")
                {
                    if (conversion == 0 || conversion == 180)
                    {
                        memoryPoint_1 = new Vector2Int(memoryPoint_1.x + -1, memoryPoint_1.y + 0);
                        memoryPoint_2 = new Vector2Int(memoryPoint_2.x + 0, memoryPoint_2.y + -1);
                        memoryPoint_3 = new Vector2Int(memoryPoint_3.x + 1, memoryPoint_3.y + 0);
                        memoryPoint_4 = new Vector2Int(memoryPoint_4.x + 2, memoryPoint_4.y + -1);

                        l1.transform.localPosition = new Vector3(0, 0);
                        l2.transform.localPosition = new Vector3(1, 0);
                        l3.transform.localPosition = new Vector3(1, 1);
                        l4.transform.localPosition = new Vector3(2, 1);
                    }
                    else if (conversion == 90 || conversion == 270)
                    {
                        memoryPoint_1 = new Vector2Int(memoryPoint_1.x + 1, memoryPoint_1.y + 0);
                        memoryPoint_2 = new Vector2Int(memoryPoint_2.x + 0, memoryPoint_2.y + 1);
                        memoryPoint_3 = new Vector2Int(memoryPoint_3.x + -1, memoryPoint_3.y + 0);
                        memoryPoint_4 = new Vector2Int(memoryPoint_4.x + -2, memoryPoint_4.y + 1);

                        l1.transform.localPosition = new Vector3(1, 0);
                        l2.transform.localPosition = new Vector3(1, 1);
                        l3.transform.localPosition = new Vector3(0, 1);
                        l4.transform.localPosition = new Vector3(0, 2);
                    }
                }

                // As with the S, going back between the Z's two layouts reuses the forward
                // offsets.
                if (transform.name == "Z(Clone)")
                {
                    if (conversion == 0 || conversion == 180)
                    {
                        memoryPoint_1 = new Vector2Int(memoryPoint_1.x + 0, memoryPoint_1.y + 1);
                        memoryPoint_2 = new Vector2Int(memoryPoint_2.x + 1, memoryPoint_2.y + 0);
                        memoryPoint_3 = new Vector2Int(memoryPoint_3.x + 0, memoryPoint_3.y + -1);
                        memoryPoint_4 = new Vector2Int(memoryPoint_4.x + 1, memoryPoint_4.y + -2);

                        l1.transform.localPosition = new Vector3(0, 0);
                        l2.transform.localPosition = new Vector3(1, 0);
                        l3.transform.localPosition = new Vector3(1, -1);
                        l4.transform.localPosition = new Vector3(2, -1);
                    }
                    else if (conversion == 90 || conversion == 270)
                    {
                        memoryPoint_1 = new Vector2Int(memoryPoint_1.x + 0, memoryPoint_1.y + -1);
                        memoryPoint_2 = new Vector2Int(memoryPoint_2.x + -1, memoryPoint_2.y + 0);
                        memoryPoint_3 = new Vector2Int(memoryPoint_3.x + 0, memoryPoint_3.y + 1);
                        memoryPoint_4 = new Vector2Int(memoryPoint_4.x + -1, memoryPoint_4.y + 2);

                        l1.transform.localPosition = new Vector3(0, -1);
                        l2.transform.localPosition = new Vector3(0, 0);
                        l3.transform.localPosition = new Vector3(1, 0);
                        l4.transform.localPosition = new Vector3(1, 1);
                    }
                }

                // Going back from 90 to 0, L4 moves from (-1, 0) to (0, 1), adding (+1, +1).
                if (transform.name == "T(Clone)")
                {
                    if (conversion == 0)
                    {
                        memoryPoint_1 = new Vector2Int(memoryPoint_1.x + 0, memoryPoint_1.y + 0);
                        memoryPoint_2 = new Vector2Int(memoryPoint_2.x + 1, memoryPoint_2.y + -1);
                        memoryPoint_3 = new Vector2Int(memoryPoint_3.x + -1, memoryPoint_3.y + 1);
                        memoryPoint_4 = new Vector2Int(memoryPoint_4.x + 1, memoryPoint_4.y + 1);

                        l1.transform.localPosition = new Vector3(0, 0);
                        l2.transform.localPosition = new Vector3(1, 0);
                        l3.transform.localPosition = new Vector3(-1, 0);
                        l4.transform.localPosition = new Vector3(0, 1);
                    }
                    else if (conversion == 90)
                    {
                        memoryPoint_1 = new Vector2Int(memoryPoint_1.x + 0, memoryPoint_1.y + 0);
                        memoryPoint_2 = new Vector2Int(memoryPoint_2.x + 1, memoryPoint_2.y + 1);
                        memoryPoint_3 = new Vector2Int(memoryPoint_3.x + -1, memoryPoint_3.y + -1);
                        memoryPoint_4 = new Vector2Int(memoryPoint_4.x + -1, memoryPoint_4.y + 1);

                        l1.transform.localPosition = new Vector3(0, 0);
                        l2.transform.localPosition = new Vector3(0, 1);
                        l3.transform.localPosition = new Vector3(0, -1);
                        l4.transform.localPosition = new Vector3(-1, 0);
                    }
                    else if (conversion == 180)
                    {
                        memoryPoint_1 = new Vector2Int(memoryPoint_1.x + 0, memoryPoint_1.y + 0);
                        memoryPoint_2 = new Vector2Int(memoryPoint_2.x + -1, memoryPoint_2.y + 1);
                        memoryPoint_3 = new Vector2Int(memoryPoint_3.x + 1, memoryPoint_3.y + -1);
                        memoryPoint_4 = new Vector2Int(memoryPoint_4.x + -1, memoryPoint_4.y + -1);

                        l1.transform.localPosition = new Vector3(0, 0);
                        l2.transform.localPosition = new Vector3(-1, 0);
                        l3.transform.localPosition = new Vector3(1, 0);
                        l4.transform.localPosition = new Vector3(0, -1);
                    }
                    else if (conversion == 270)
                    {
                        memoryPoint_1 = new Vector2Int(memoryPoint_1.x + 0, memoryPoint_1.y + 0);
                        memoryPoint_2 = new Vector2Int(memoryPoint_2.x + -1, memoryPoint_2.y + -1);
                        memoryPoint_3 = new Vector2Int(memoryPoint_3.x + 1, memoryPoint_3.y + 1);
                        memoryPoint_4 = new Vector2Int(memoryPoint_4.x + 1, memoryPoint_4.y + -1);

                        l1.transform.localPosition = new Vector3(0, 0);
                        l2.transform.localPosition = new Vector3(0, -1);
                        l3.transform.localPosition = new Vector3(0, 1);
                        l4.transform.localPosition = new Vector3(1, 0);
                    }
                }
            }
        }


        /// <summary>
        /// Reads the shared ButtonManager.carryOut flags every frame. Indexes 0, 1 and 2 are
        /// one-shot requests for left, right and rotate; they are cleared here once handled, and at
        /// most one of them is handled per frame. Index 3 is read without being cleared.
        /// </summary>
        void Update()
        {
            //方块左移
            if (ButtonManager.carryOut[0])
            {
                // The transform moves first and the grid coordinates follow; on failure both are
                // undone so they stay in step.
                this.transform.localPosition += new Vector3(-width_height.x, 0, 0);
                GridMinus();
                // ValidMove looks only at the grid coordinates, never at the transform.
                if (ValidMove() == false)
                {
                    GridAdd();
                    this.transform.localPosition += new Vector3(width_height.x, 0, 0);
                }
                // Cleared whether or not the move succeeded, so one request gives exactly one
                // attempt.
                ButtonManager.carryOut[0] = false;
            }

            //方块右移
            else if (ButtonManager.carryOut[1])
            {
                // Right move, the mirror of the left move above.
                this.transform.localPosition += new Vector3(width_height.x, 0, 0);
                GridAdd();
                if (ValidMove() == false)
                {
                    GridMinus();
                    this.transform.localPosition += new Vector3(-width_height.x, 0, 0);
                }
                ButtonManager.carryOut[1] = false;
            }

            //方块旋转
            else if (ButtonManager.carryOut[2])
            {
                // Cleared before rotating, so a rejected rotation is not retried on the next
                // frame.
                ButtonManager.carryOut[2] = false;
                // The current cells must be valid before turning; Conversion then checks the
                // turned cells itself through Reversal.
                if (ValidMove() == true)
                {
                    Conversion();
                }
            }


            // 如果过了下落时间或按下了下移按钮
            if (Time.time - previousTime > (ButtonManager.carryOut[3] ? fallTime / 10 : fallTime))
            {
                // While cleared rows are pending, a due drop is skipped. Returning here also skips
                // the countdown at the end of Update for this frame.
                if(dengdaiBool == true )
                {
                    return;
                }
                // One row down, in transform and grid together. The drop sound plays on every
                // step, including a step that is then undone.
                this.transform.localPosition += new Vector3(0, -width_height.y, 0);
                GridDown();
                UnitySingleton<AudioManager>.Instance.PlayEffectAudio("俄罗斯方块-移动");
                // A failed step down means the piece has landed. It is put back one row and then
                // either ends the game or is fixed into gridObj.
                if (ValidMove() == false)
                {
                    UnitySingleton<AudioManager>.Instance.PlayEffectAudio("俄罗斯方块-接触");
                    GridUp();
                    this.transform.localPosition += new Vector3(0, width_height.y, 0);

                    // Any cell at row 20 or above after landing ends the game. The piece is never
                    // added to gridObj, this component stops updating, and no new piece is
                    // requested here.
                    if (memoryPoint_1.y >= 20 || memoryPoint_2.y >= 20 || memoryPoint_3.y >= 20 || memoryPoint_4.y >= 20)
                    {
                        Debug.Log("游戏结束");
                        TetrisPanel.tetrisBoool = false;
                        this.enabled = false;
                        return;
                    }
                    // AddToGrid must come before CheckForLines so that the landed cells count
                    // toward full rows.
                    AddToGrid();
                    CheckForLines();
                    // With no full row, the piece is finished: this component stops, the next
                    // piece is requested, and this object is destroyed. The cells survive because
                    // AddToGrid moved them out from under it.
                    if (dengdaiBool == false)
                    {
                        this.enabled = false;
                        FindObjectOfType<SpawnTetromino>().NewTetromino();
                        Destroy(this.gameObject);
                    }
                }
                // Reset only when a drop step runs, so the interval counts from the last step.
                previousTime = Time.time;
            }


            // dengdaiTime starts at 0, so on the frame CheckForLines sets dengdaiBool, this branch
            // calls RowDown at once. RowDown then disables this component and destroys the piece,
            // so the reset to 10 is never counted down.
            if (dengdaiBool == true)
            {
                if (dengdaiTime > 0)
                {
                    dengdaiTime -= Time.deltaTime;
                }
                else
                {
                    RowDown(UnderMigration);
                    dengdaiTime = 10;
                }
            }
        }

        /// <summary>
        /// 检查是否有满一行
        /// </summary>
        void CheckForLines()
        {
            //判断那一行满格
            for (int i = 0; i < 20; i++)
            {
                // This scans row i from slot i * 10. An empty slot jumps j to the row's end to
                // stop the scan early. Reaching the last slot with every slot filled means the row
                // is full. All 20 rows are scanned.
                for (int j = i * 10; j < i * 10 + 10; j++)
                {
                    if (gridObj[j] == null)
                    {
                        j = i * 10 + 10;
                    }
                    else
                    {
                        if (gridObj[j] != null)
                        {
                            if (j == i * 10 + 10 - 1)
                            {
                                // Row i covers slots i*10 to i*10+9. For row 3, j ends at 39 and
                                // DeleteLine clears slots 30 to 39.
                                DeleteLine(j - (10 - 1), j);
                                // j+1 is the first slot of the row above, here 40. Rows are
                                // scanned bottom up, so entries come in ascending order. A null
                                // UnderMigration concatenates as an empty string, so the first
                                // entry needs no set-up.
                                UnderMigration = UnderMigration + ((j + 1).ToString() + "_");
                            }
                        }
                    }
                }
            }

            //删除满行被需要下移的对象
            if (UnderMigration != null)
            {
                // The string ends with '_', so Split leaves an empty last entry, which the loop
                // skips; "40_60_" gives three entries and two rows.
                string[] entries = UnderMigration.Split('_');
                for (int g = 0; g < entries.Length - 1; g++)
                {
                    // Turns the stored slot back into the cleared row: 40 / 10 - 1 = 3.
                    FindObjectOfType<SpawnTetromino>().SpecialEffect(int.Parse(entries[g]) / 10 - 1);
                }
                // Marks rows as pending; Update then calls RowDown in the same frame.
                dengdaiBool = true;
            }
        }

        /// <summary>
        /// 删除满行的
        /// </summary>
        void DeleteLine(int min, int max)
        {
            // Clears one full row of gridObj, with min and max its first and last slot; every slot
            // in the range must hold a cell.
            for (int i = min; i <= max; i++)
            {

                // The effect takes the cell's world position and rotation, then its parent and
                // local scale, so it appears at the cell's place and size.
                GameObject go = Instantiate(Explode, gridObj[i].transform.position, gridObj[i].transform.rotation);
                go.transform.parent = gridObj[i].transform.parent;
                go.transform.localScale = gridObj[i].transform.localScale;

                // Destroy takes effect at the end of the frame. The slot is nulled now so that
                // RowDown and the next ValidMove already see it empty.
                Destroy(gridObj[i]);
                gridObj[i] = null;
            }
        }

        /// <summary>
        /// 一行下移
        /// </summary>
        /// <param name="pendingRows">数据的字符串</param>
        void RowDown(string pendingRows)
        {
            // pendingRows has the "N_" form built by CheckForLines; entries.Length - 1 is the
            // number of full rows.
            string[] entries = pendingRows.Split('_');
            int score = int.Parse(TetrisPanel.tetrisScore);
            // One to four rows add 1, 2, 4 or 8 points; a score of 18 with two rows becomes 20,
            // which puts the next piece in the 0.6 second band. Any other count adds nothing and
            // plays no sound.
            switch (entries.Length - 1)
            {
                case 1:
                    TetrisPanel.tetrisScore = ($"{score + 1}");
                    UnitySingleton<AudioManager>.Instance.PlayEffectAudio("俄罗斯方块-单排");
                    break;
                case 2:
                    TetrisPanel.tetrisScore = ($"{score + 2}");
                    UnitySingleton<AudioManager>.Instance.PlayEffectAudio("俄罗斯方块-多排");
                    break;
                case 3:
                    TetrisPanel.tetrisScore = ($"{score + 4}");
                    UnitySingleton<AudioManager>.Instance.PlayEffectAudio("俄罗斯方块-多排");
                    break;
                case 4:
                    TetrisPanel.tetrisScore = ($"{score + 8}");
                    UnitySingleton<AudioManager>.Instance.PlayEffectAudio("俄罗斯方块-多排");
                    break;
            }

            // Both strings must parse as integers; HiScore in PlayerPrefs is overwritten only when
            // the new score beats it.
            if (int.Parse(TetrisPanel.tetrisScore) > int.Parse(PlayerPrefs.GetString("HiScore")))
            {
                PlayerPrefs.SetString("HiScore", TetrisPanel.tetrisScore);
            }

            //所有对象下移
            for (int g = entries.Length - 2; g > -1; g--)
            {
                // Rows are handled from the highest cleared one down, and each pass moves every
                // cell from the given slot to the top down one row. For rows 3 and 5 ("40_60_"),
                // slots 60 to 199 drop first, then slots 40 and up, so old row 4 ends in row 3 and
                // old row 6 in row 4. Handling row 3 first would move old row 6 into row 5, and
                // the pass from slot 60 would then drop old row 7 onto it.
                for (int s = int.Parse(entries[g]); s < 200; s++)
                {
                    if (gridObj[s] != null)
                    {
                        GameObject transObj = gridObj[s];
                        transObj.transform.localPosition -= new Vector3(0, transObj.transform.localScale.y, 0);
                        // Keeps each cell's name equal to its slot index, so "57" becomes "47".
                        // The name must parse as an integer, as AddToGrid leaves it.
                        transObj.name = (int.Parse(gridObj[s].name) - 10).ToString();
                        gridObj[s] = null;
                        // Slots are visited upward, so when a cell lands in slot s-10, that slot
                        // has either been emptied earlier in this pass or belongs to the cleared
                        // row.
                        gridObj[s - 10] = transObj;
                    }
                }
            }
            // Reset so the next CheckForLines starts from an empty list.
            UnderMigration = null;

            // RowDown is called only from Update while dengdaiBool is true, so this always ends
            // the piece: the component stops, the next piece is requested and this object is
            // destroyed.
            if (dengdaiBool == true)
            {
                this.enabled = false;
                FindObjectOfType<SpawnTetromino>().NewTetromino();
                Destroy(this.gameObject);
            }
        }

        /// <summary>
        /// 把方块加到网格
        /// </summary>
        void AddToGrid()
        {
            // From Update this runs only after every cell has been found at row 19 or lower, so
            // each index is at most 199 (column 9, row 19 gives 199). When the guard does trip, no
            // cell is placed.
            if (memoryPoint_1.y * 10 + memoryPoint_1.x > 200 ||
                memoryPoint_2.y * 10 + memoryPoint_2.x > 200 ||
                memoryPoint_3.y * 10 + memoryPoint_3.x > 200 ||
                memoryPoint_4.y * 10 + memoryPoint_4.x > 200)
            {
                return;
            }
            // Assigning transform.parent keeps the cell's world position, so the cell stays where
            // it landed while leaving the piece's hierarchy. This is what lets Destroy on the
            // piece leave the placed cells behind.
            l1.gameObject.transform.parent = l1.transform.parent.parent;
            // The name records the slot index; RowDown parses it and lowers it by 10 whenever the
            // cell moves down.
            l1.name = (memoryPoint_1.y * 10 + memoryPoint_1.x).ToString();
            gridObj[memoryPoint_1.y * 10 + memoryPoint_1.x] = l1;

            l2.gameObject.transform.parent = l2.transform.parent.parent;
            l2.name = (memoryPoint_2.y * 10 + memoryPoint_2.x).ToString();
            gridObj[memoryPoint_2.y * 10 + memoryPoint_2.x] = l2;

            l3.gameObject.transform.parent = l3.transform.parent.parent;
            l3.name = (memoryPoint_3.y * 10 + memoryPoint_3.x).ToString();
            gridObj[memoryPoint_3.y * 10 + memoryPoint_3.x] = l3;

            l4.gameObject.transform.parent = l4.transform.parent.parent;
            l4.name = (memoryPoint_4.y * 10 + memoryPoint_4.x).ToString();
            gridObj[memoryPoint_4.y * 10 + memoryPoint_4.x] = l4;
        }

        /// <summary>
        /// 判断是否移动有效,不能超出边界或重叠
        /// </summary>
        bool ValidMove()
        {
            // The checks run in this order so that every gridObj index built below is in range:
            // columns 0 to 9 first, then no row below 0.
            if (memoryPoint_1.x < 0 || memoryPoint_1.x > (10 - 1) ||
                memoryPoint_2.x < 0 || memoryPoint_2.x > (10 - 1) ||
                memoryPoint_3.x < 0 || memoryPoint_3.x > (10 - 1) ||
                memoryPoint_4.x < 0 || memoryPoint_4.x > (10 - 1))
            {
                return false;
            }
            // A row below 0 is past the floor, which is how a falling piece finds the bottom of an
            // empty column.
            if (memoryPoint_1.y < 0 || memoryPoint_2.y < 0 || memoryPoint_3.y < 0 || memoryPoint_4.y < 0)
            {
                return false;
            }

            // Cells still above the board touch nothing; a cell inside it must be on an empty slot.
            if ((memoryPoint_1.y < 20 && gridObj[memoryPoint_1.y * 10 + memoryPoint_1.x] != null) ||
                (memoryPoint_2.y < 20 && gridObj[memoryPoint_2.y * 10 + memoryPoint_2.x] != null) ||
                (memoryPoint_3.y < 20 && gridObj[memoryPoint_3.y * 10 + memoryPoint_3.x] != null) ||
                (memoryPoint_4.y < 20 && gridObj[memoryPoint_4.y * 10 + memoryPoint_4.x] != null))
            {
                return false;
            }

            #region 网格上方的特殊情况
            // y*10 > 199 means y >= 20. For the J, O, S, T and I, once every cell inside the board
            // has passed the checks above, a single cell at row 20 or higher makes the move valid.
            if ((memoryPoint_1.y * 10 > 199 && transform.name == "J(Clone)") ||
                (memoryPoint_2.y * 10 > 199 && transform.name == "J(Clone)") ||
                (memoryPoint_3.y * 10 > 199 && transform.name == "J(Clone)") ||
                 (memoryPoint_4.y * 10 > 199 && transform.name == "J(Clone)"))
            {
                return true;
            }

            if ((memoryPoint_1.y * 10 > 199 && transform.name == "O(Clone)") ||
                (memoryPoint_2.y * 10 > 199 && transform.name == "O(Clone)") ||
                (memoryPoint_3.y * 10 > 199 && transform.name == "O(Clone)") ||
                 (memoryPoint_4.y * 10 > 199 && transform.name == "O(Clone)"))
            {
                return true;
            }

            if ((memoryPoint_1.y * 10 > 199 && transform.name == "S(Clone)") ||
                (memoryPoint_2.y * 10 > 199 && transform.name == "S(Clone)") ||
                (memoryPoint_3.y * 10 > 199 && transform.name == "S(Clone)") ||
                 (memoryPoint_4.y * 10 > 199 && transform.name == "S(Clone)"))
            {
                return true;
            }

            if ((memoryPoint_1.y * 10 > 199 && transform.name == "T(Clone)") ||
                (memoryPoint_2.y * 10 > 199 && transform.name == "T(Clone)") ||
                (memoryPoint_3.y * 10 > 199 && transform.name == "T(Clone)") ||
                 (memoryPoint_4.y * 10 > 199 && transform.name == "T(Clone)"))
            {
                return true;
            }

            if ((memoryPoint_1.y * 10 > 199 && transform.name == "I(Clone)") ||
                (memoryPoint_2.y * 10 > 199 && transform.name == "I(Clone)") ||
                (memoryPoint_3.y * 10 > 199 && transform.name == "I(Clone)") ||
                 memoryPoint_4.y * 10 > 199 && transform.name == "I(Clone)")
            {
                return true;
            }
            #endregion

            // Any piece not named in the cases above is rejected here if one of its cells is at
            // row 20 or higher.
            if (memoryPoint_1.y * 10 > 199 || memoryPoint_2.y * 10 > 199 || memoryPoint_3.y * 10 > 199 || memoryPoint_4.y * 10 > 199)
            {
                return false;
            }
            if (gridObj[memoryPoint_1.y * 10 + memoryPoint_1.x] != null ||
                gridObj[memoryPoint_2.y * 10 + memoryPoint_2.x] != null ||
                gridObj[memoryPoint_3.y * 10 + memoryPoint_3.x] != null ||
                gridObj[memoryPoint_4.y * 10 + memoryPoint_4.x] != null    )
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 重新开始
        /// </summary>
        void Restart()
        {
            // Destroys every placed cell and empties the shared grid, then replaces this piece
            // with a new one; the score and the other TetrisPanel fields are left as they are.
            for (int i = 0; i < gridObj.Length; i++)
            {
                if (gridObj[i] != null)
                {
                    Destroy(gridObj[i]);
                    gridObj[i] = null;
                }
            }
            // Destroy is deferred to the end of the frame, so NewTetromino still runs after it.
            Destroy(this.transform.gameObject);
            FindObjectOfType<SpawnTetromino>().NewTetromino();
        }
    }
}
