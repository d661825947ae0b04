using System.Linq;
using System.Reflection;
using DemoProject;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class TetrisTests : MiniGameTest
    {
        private TetrisPanel panel;
        private GameObject[] buttons; // left, right, rotate, down

        /// <summary>The TV's game menu, the game panel with its four buttons, and the board prefab with I and O pieces.</summary>
        private void Build(bool iFirst)
        {
            RoomAndFixedForms();
            var menu = Form<TetrisMenuPanel>("TetrisMenuPanel");
            menu.hiScoreText = Part<Text>(menu.gameObject, "HiScore");

            var explode = Prefab("Tetris/Explode", "Explode");
            GameObject Piece(string name, params Vector2[] cells)
            {
                // Each piece has four children whose local positions are its cells around the
                // pivot; cells[i] places L1 to L4.
                var piece = Prefab("Tetris/" + name, name, typeof(TetrisBlock));
                piece.GetComponent<TetrisBlock>().Explode = explode;
                for (int i = 0; i < 4; i++) Child(piece, "L" + (i + 1)).transform.localPosition = cells[i];
                return piece;
            }
            var o = Piece("O", new Vector2(0, 0), new Vector2(1, 0), new Vector2(1, 1), new Vector2(0, 1));
            var I = Piece("I", new Vector2(0, 0), new Vector2(1, 0), new Vector2(2, 0), new Vector2(-1, 0));

            var board = Prefab("Tetris/Board", "Board", typeof(SpawnTetromino));
            var spawn = board.GetComponent<SpawnTetromino>();
            spawn.gameParent = Child(board, "Grid");
            spawn.tage = Child(board, "Tage");
            // Pieces spawn at column 4, row 20, one row above the 20-row board.
            spawn.tage.transform.localPosition = new Vector3(4, 20, 0);
            // Only slot 0 can hold the I; every other slot is an O.
            spawn.gameObjects = new[] { iFirst ? I : o, o, o, o, o, o };
            spawn.specialEffects = new GameObject[0];
            spawn.specialE = explode;

            panel = Form<TetrisPanel>("TetrisPanel");
            var go = panel.gameObject;
            panel.TetrisPrefab = board;
            panel.TetrisTexts = new[] { Part<Text>(go, "Score"), Part<Text>(go, "Speed"), Part<Text>(go, "FinalScore") };
            panel.EndOfPopUps = Child(go, "GameOver");
            panel.TetrisMenu = Child(go, "Menu");
            panel.TetrisObjButtons = new[] { Child(panel.TetrisMenu, "Return"), Child(panel.TetrisMenu, "Continue"), Child(panel.TetrisMenu, "Again") };
            panel.NextSprites = Enumerable.Range(0, 6).Select(i => new Sprite()).ToArray();
            panel.NextImage = Part<Image>(go, "Next");
            var keys = Child(go, "Keys", typeof(ButtonManager));
            buttons = new[] { Child(keys, "Left"), Child(keys, "Right"), Child(keys, "Rotate"), Child(keys, "Down") };
            keys.GetComponent<ButtonManager>().buttons = buttons;

            UIManager().ShowUIForms("TetrisMenuPanel");
            Engine.Frame();
            Live<TetrisMenuPanel>().OpenTetris();
            panel = Live<TetrisPanel>();
            // Panel and key buttons are read again from the live clone that OpenTetris showed.
            buttons = Live<ButtonManager>().buttons;
            Engine.Frame();
        }

        private static BRARILIO.UIManager UIManager() => BRARILIO.UIManager.GetInstance();

        private static GameObject Grid() => Live<SpawnTetromino>().gameParent;

        /// <summary>Names of the locked cells (their board index).</summary>
        private static string[] Cells() =>
            Enumerable.Range(0, Grid().transform.childCount).Select(i => Grid().transform.GetChild(i).name).Where(n => !n.Contains("(Clone)")).OrderBy(int.Parse).ToArray();

        private static int Pieces() => Grid().GetComponentsInChildren<TetrisBlock>().Length;

        /// <summary>Holds the drop key until the falling piece locks and the next one is out.</summary>
        private void Drop()
        {
            var piece = Live<TetrisBlock>();
            Down(buttons[3]);
            // Waits in 0.1-second steps, at most 400, until the held piece has locked and exactly
            // one new piece is in the grid, or until the game-over popup is up.
            Assert.True(Until(() => piece == null && Pieces() == 1 || panel.EndOfPopUps.activeSelf, 400, 0.1f));
            Up(buttons[3]);
            Engine.Frame();
        }

        [Fact]
        public void TetrisFromTheTvMenu_RotateMoveDropPauseContinueAndBack()
        {
            Build(iFirst: true);
            SpawnTetromino.TetrisNext = 1;            // an O after the I
            var room = GameObject.Find("GameManager").transform.Find("Room").gameObject;
            Assert.False(room.activeSelf);
            Assert.Equal(1, Pieces());

            Tap(buttons[2]);               // the I stands up in column 4
            Tap(buttons[1]);
            Tap(buttons[1]);               // and moves to column 6
            Drop();
            // Cells 6, 16, 26 and 36 are column 6, rows 0 to 3.
            Assert.Equal(new[] { "6", "16", "26", "36" }, Cells());

            panel.BtnPause();
            Assert.Equal(0, Time.timeScale);
            Assert.True(panel.TetrisObjButtons[2].activeSelf);
            panel.BtnContinueGame();
            Assert.Equal(1, Time.timeScale);
            Assert.False(panel.TetrisMenu.activeSelf);
            Tap(buttons[0]);
            Drop();                        // an O from column 3
            // The O moved one column left lands on rows 0 and 1 of columns 3 and 4, beside the I.
            Assert.Equal(new[] { "3", "4", "6", "13", "14", "16", "26", "36" }, Cells());

            panel.BtnReturnMenu();
            Engine.Frame();
            Assert.True(room.activeSelf);
            Assert.Null(Live<SpawnTetromino>());
            Assert.True(Live<TetrisMenuPanel>().isActiveAndEnabled);
        }

        [Fact]
        public void FullRowsClear_IncludingTheTopRow_ScoreAndSpeedRise()
        {
            Build(iFirst: false);
            // The rows below: columns 8-9 filled up to row 17, rows 18 and 19 filled but for columns 8-9.
            var grid = (GameObject[])typeof(TetrisBlock).GetField("gridObj", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            // Columns 8 and 9 are filled in rows 0 to 17 (indices below 180), and columns 0 to 7
            // in rows 18 and 19, leaving a two-by-two hole at the top right.
            foreach (int i in Enumerable.Range(0, 200).Where(i => i % 10 >= 8 ? i < 180 : i >= 180))
            {
                grid[i] = Child(Grid(), i.ToString());
            }
            TetrisPanel.tetrisScore = "18";

            // Four right moves take the O from columns 4-5 to 8-9, so it fills the hole and
            // completes rows 18 and 19.
            for (int i = 0; i < 4; i++) Tap(buttons[1]);
            Drop();
            Engine.Frame();

            // Two cleared rows raise the score from 18 to 20, one point per row, and the new best
            // is saved as HiScore.
            Assert.Equal("20", TetrisPanel.tetrisScore);
            Assert.Equal("20", PlayerPrefs.GetString("HiScore"));
            Assert.DoesNotContain(Cells(), c => int.Parse(c) >= 180);
            // Only the 36 cells of columns 8 and 9 in rows 0 to 17 remain.
            Assert.Equal(36, Cells().Length);
            Assert.Equal("2", TetrisPanel.tetrisSpeed);      // the next piece falls faster
        }

        [Fact]
        public void PieceStillAboveTheBoardDoesNotMoveThroughPlacedBlocks()
        {
            Build(iFirst: true);
            // Column 5 filled from the bottom to row 19.
            var grid = (GameObject[])typeof(TetrisBlock).GetField("gridObj", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            // Indices 5, 15 and so on up to 195 fill column 5 in every row.
            foreach (int i in Enumerable.Range(0, 20).Select(row => row * 10 + 5))
            {
                grid[i] = Child(Grid(), i.ToString());
            }

            Tap(buttons[2]);               // the I stands up in column 4, rows 19 to 22
            Tap(buttons[1]);
            Tap(buttons[1]);
            Drop();
            Assert.Equal(new[] { "4", "14", "24", "34" }, Cells().Where(c => int.Parse(c) % 10 == 4));
        }

        [Fact]
        public void GameOverAndPlayAgain_FromThePopupAndFromPause_StartALiveBoard()
        {
            Build(iFirst: false);
            // Each O stacks two rows in columns 4 and 5, so ten drops fill all 20 rows; the loop
            // allows 11 and stops at the popup.
            for (int i = 0; i < 11 && !panel.EndOfPopUps.activeSelf; i++) Drop();
            Engine.Frame();
            Assert.True(panel.EndOfPopUps.activeSelf);
            panel.BtnGameOver();

            // Play again is tried twice, once from the game-over popup and once from the pause
            // menu.
            PlayAgain();
            AssertFalling();

            panel.BtnPause();
            PlayAgain();
            AssertFalling();
        }

        /// <summary>Play again pressed during a frame, as the event system does: the old board goes at that frame's end.</summary>
        private void PlayAgain()
        {
            // A zero-delay Invoke runs BtnOnceMore during the next frame, which the following
            // Engine.Frame supplies.
            panel.Invoke(nameof(TetrisPanel.BtnOnceMore), 0);
            Engine.Frame();
        }

        private void AssertFalling()
        {
            Engine.Frame();
            // A restart must show score 0, an empty grid and one falling piece, and the first drop
            // lands an O on columns 4 and 5 of rows 0 and 1.
            Assert.Equal("0", TetrisPanel.tetrisScore);
            Assert.Empty(Cells());
            Assert.Equal(1, Pieces());
            Drop();
            Assert.Equal(new[] { "4", "5", "14", "15" }, Cells());
        }
    }
}
