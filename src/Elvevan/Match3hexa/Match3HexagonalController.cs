/*
 * Runs a hexagonal match-three board in Unity. GenerateBoard builds a neighbour table (IsiMoves),
 * picks colours (ShuffleColors) and spawns tiles through a coroutine, firing gameReadyEvent once
 * every tile has finished its drop-in tween. Each frame, Update raycasts the pointer and passes
 * the touched cell index to EvaluateTile, which grows or trims a path of adjacent same-coloured
 * tiles. On release, ExecuteSelection clears three or more tiles (or one in bomb mode), and
 * DropTiles then slides tiles down and spawns new ones. tileColors and tiles are shared per-cell
 * state keyed by row-major index, with -1 and null marking empty cells; when nullCounter reaches
 * zero and no chain of three remains, ResetTiles recolours the board with a shuffle animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Elvevan;
using UnityEngine.Events;

namespace Elvevan.Match3hexa
{
    /// <summary>
    /// Owns the board state, the pointer input and all tile tweens, and reports progress to other
    /// components through the public UnityEvent fields.
    /// </summary>
    public class Match3HexagonalController : MonoBehaviour
    {
        // Variabel koordinat untuk mengatur posisi setiap tile

        private const float boardScale = 0.9f;

        /// <summary>
        /// With an offset of about 0.522 between columns, ten columns span about 4.7 world units
        /// before boardScale is applied to the sprites.
        /// </summary>
        private const float deltaX = 0.521999979f; // Jarak horizontal setiap tile
        private const float deltaY = 0.603f; // Jarak vertikal setiap tile
        /// <summary>
        /// WorldFromIndex adds this to every odd column, so odd columns sit half a row higher than
        /// even ones; IsiMoves relies on this staggering when it assigns diagonal directions.
        /// </summary>
        private const float fixY = 0.306f; // Perbaikan posisi vertikal tile

        /// <summary>
        /// Together with posisiHoneyX, this is the world point that cleared colour-0 tiles fly to
        /// in ExecuteSelection. Nothing in this class assigns it, so it keeps its default of 0.
        /// </summary>
        private float posisiHoneyY;
        private float posisiHoneyX = -4.5f;

        private const float durasiDrop = 0.5f;
        private const float durasiShuffle = 2f;

        /// <summary>
        /// These defaults are overwritten by GenerateBoard and are read by every
        /// index-to-row/column conversion in the class.
        /// </summary>
        private int colCount = 10; // Jumlah kolom pada board
        private int rowCount = 8; // Jumlah baris pada board

        /// <summary>
        /// Only the drop-in tweens of generateBoardItem increase this; isGameReady compares it with
        /// colCount * rowCount.
        /// </summary>
        private int tileFirstInitCounter = 0; // Menyimpan jumlah tile yang telah diinisialisasi pertama kali

        /// <summary>
        /// Counts cells whose tile is missing or still moving. ExecuteSelection increases it for
        /// each removed tile, a newly spawned tile decreases it, and a shuffle raises and then
        /// lowers it per tile. The reshuffle check in the DropTiles callbacks only runs when it is
        /// back to 0.
        /// </summary>
        private int nullCounter = 0; // Menyimpan jumlah tile yang tidak memiliki warna (kosong)

        /// <summary>
        /// Counts tiles that are currently in the shuffle animation; IsShuffling reports whether it
        /// is above zero.
        /// </summary>
        private int shuffleCounter = 0;

        private float posisiTilePertamaX = -2.2f; // Posisi X dari tile pertama
        private float posisiTilePertamaY = 1.7f; // Posisi Y dari tile pertama

        /// <summary>
        /// A value of -1 marks a cell that has been cleared and not yet refilled. Colour 0 is
        /// treated as the honey tile in ExecuteSelection and generateBoardItem.
        /// </summary>
        private Dictionary<int, int> tileColors = new Dictionary<int, int>(); // Menyimpan warna tile berdasarkan indeks

        /// <summary>
        /// A null entry means the cell has no clickable tile: it was just cleared, its tile has
        /// moved down, or its tile is in the middle of a shuffle.
        /// </summary>
        private Dictionary<int, GameObject> tiles = new Dictionary<int, GameObject>(); // Menyimpan tile berdasarkan indeks

        /// <summary>
        /// Holds the drag path in order, so the last entry is the tile the next touched tile must
        /// neighbour. In bomb mode it holds at most one index.
        /// </summary>
        private List<int> selectedTileIndexes = new List<int>(); // Menyimpan indeks tile yang dipilih

        // Menentukan jumlah warna tile yang berbeda
        private int jumlahWarna = 6;
        /// <summary>
        /// These events are the class's outward interface: board ready, tiles cleared (with their
        /// indexes and colours), honey collected, bomb mode toggled and bomb used. Nothing in this
        /// class invokes shuffleOrbUsedEvent.
        /// </summary>
        public GameReadyEvent gameReadyEvent = new GameReadyEvent();
        public TilesExecutedEvent tilesExecutedEvent = new TilesExecutedEvent();
        public HoneyReceivedEvent honeyReceivedEvent = new HoneyReceivedEvent();
        public BombSetEnabledEvent bomSetEnabledEvent = new BombSetEnabledEvent();
        public BombUsedEvent bombUsedEvent = new BombUsedEvent();
        public ShuffleOrbUsedEvent shuffleOrbUsedEvent = new ShuffleOrbUsedEvent();

        /// <summary>
        /// Neighbour table built by IsiMoves. For each cell it maps neighbouring cell indexes to
        /// the direction from that cell; CekPossibleMoves enumerates it and EvaluateTile queries it
        /// with GetDirection.
        /// </summary>
        private Moves moves = new Moves();

        /// <summary>
        /// When true, the selection holds at most one tile, dragging replaces it instead of
        /// extending a path, and a single tile is enough to execute.
        /// </summary>
        bool isBombing = false;

        /// <summary>
        /// One DOTween sequence per cell that is shuffling; the sequence's final callback removes
        /// its entry again.
        /// </summary>
        private Dictionary<int, Sequence> shuffleSequence = new Dictionary<int, Sequence>();

        /// <summary>
        /// ShuffleColors copies these values index by index into tileColors as long as the tutorial
        /// dialogue has not been shown. The 80 entries correspond to one per cell of the default
        /// 10-by-8 board, in row-major order.
        /// </summary>
        private int[] tutorialTileColors = {
        1, 5, 4, 2, 3, 3, 4, 5, 0, 1,
        1, 4, 5, 5, 5, 5, 3, 3, 2, 2,
        3, 2, 3, 4, 4, 1, 3, 1, 2, 1,
        4, 1, 3, 3, 3, 4, 2, 1, 5, 3,
        2, 0, 0, 4, 0, 2, 4, 5, 0, 4,
        4, 5, 4, 2, 5, 2, 4, 0, 2, 0,
        2, 4, 2, 4, 1, 2, 3, 2, 3, 1,
        5, 1, 5, 0, 1, 2, 3, 0, 2, 5
    };

        private void Awake()
        {

        }

        // Fungsi yang dipanggil pada awal permainan
        private void Start()
        {
        }

        // Fungsi yang dipanggil ketika aplikasi dijeda
        private void OnApplicationPause(bool pause)
        {
            // Pausing cancels an unfinished drag. The highlighted tiles go back to idle, so a
            // release that happens during or after the pause cannot execute a stale selection.
            if (pause)
            {
                // Loop melalui indeks tile yang dipilih
                foreach (int tileIndex in selectedTileIndexes)
                {
                    // Mendapatkan komponen TileController dari objek tile
                    TileController tileController = tiles[tileIndex].GetComponent<TileController>();

                    // Melakukan animasi idle
                    tileController.AnimateIdle();

                    // Mengatur arah pergerakan tile menjadi None
                    tileController.setDirection(Moves.Direction.None);
                }
                // Menghapus semua indeks tile yang dipilih
                selectedTileIndexes.Clear();
            }
        }

        // Fungsi yang dipanggil setiap frame
        private void Update()
        {
            // Mengecek apakah tombol mouse kiri dipencet atau ada sentuhan pada layar
            if (Input.GetMouseButton(0) || (Input.touchCount > 0 && Input.GetTouch(0).phase != TouchPhase.Ended))
            {
                // Abaikan input jika ada window yang sedang aktif
                if (Core.Instance.windowManager.currentActiveWindow != null)
                {
                    // While a window is open, a held press has no effect on the board, so a drag
                    // cannot start or grow behind a dialog.
                    return;
                }

                // Menentukan posisi yang ditekan
                Vector2 tapPosition;
                // Jika ada sentuhan pada layar, gunakan posisi sentuhan
                if (Input.touchCount > 0)
                {
                    tapPosition = Input.touches[0].position;
                }
                // Jika tidak, gunakan posisi mouse
                else
                {
                    tapPosition = Input.mousePosition;
                }

                // Jika input sedang diblokir, hanya layer "Unblockable" yang dapat terkena raycast
                int layerMask = Core.Instance.blockInput ? 1 << LayerMask.NameToLayer("Unblockable") : -1;

                // Melakukan raycast untuk mendapatkan objek yang terkena sentuhan atau klik
                RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(tapPosition), Vector2.zero, 10f, layerMask);
                // Casting with direction Vector2.zero turns the ray into a point test: only a
                // collider under the pointer position is returned.
                Collider2D touchedCollider = hit.collider;

                // Mengecek apakah ada objek yang terkena sentuhan atau klik dan apakah objek tersebut memiliki tag "tile_collider"
                if (touchedCollider != null && touchedCollider.gameObject.tag == "tile_collider")
                {
                    // Mengambil indeks dari tile yang terkena sentuhan atau klik
                    int index = int.Parse(touchedCollider.gameObject.name.Replace("tile_collider_", string.Empty));

                    // Mengevaluasi tile yang terkena sentuhan atau klik
                    EvaluateTile(index);
                }
                else if (isBombing == true)
                {
                    // In bomb mode, moving the pointer off every tile deselects the single chosen
                    // tile, so a release there executes nothing.
                    if (selectedTileIndexes.Count > 0)
                    {
                        RemoveFromSelection(selectedTileIndexes[0]);
                    }
                }
            }
            // Jika tombol lepas atau ada sentuhan selesai
            else if (Input.GetMouseButtonUp(0) || ((Input.touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Ended) || Input.touchCount > 1))
            {
                // Abaikan input jika ada window yang sedang aktif
                if (Core.Instance.windowManager.currentActiveWindow != null)
                {
                    return;
                }

                // Melakukan eksekusi pemilihan
                ExecuteSelection();
            }
        }

        // Mengembalikan posisi 2D dari tile berdasarkan indeksnya
        public Vector2 WorldFromIndex(int index)
        {
            // Menghitung kolom dan baris dari tile berdasarkan indeksnya
            int col = index % colCount;
            // Example with colCount 10: index 13 gives column 3, row 1; x = 3 * 0.522 - 2.2 ≈
            // -0.634 and y = -0.603 + 0.306 + 1.7 = 1.403, the odd column being lifted by fixY.
            int row = index / colCount;

            // Membuat posisi baru untuk tile
            Vector2 res = new Vector2();
            res.x = col * deltaX;
            // Rows grow downward, so row 0 is the top row and a larger index lies lower on screen.
            res.y = row * -deltaY;

            // Memperbaiki posisi vertikal untuk tile yang berada di kolom ganjil
            if (col % 2 == 1)
            {
                res.y += fixY;
            }

            // Menyesuaikan posisi berdasarkan posisi tile pertama
            res.x += posisiTilePertamaX;
            res.y += posisiTilePertamaY;

            return res;
        }

        // Mengatur board dengan menggunakan jumlah kolom dan baris yang diberikan
        public void GenerateBoard(int colCount, int rowCount)
        {
            // The fields are set first because IsiMoves, WorldFromIndex and GenerateTileBackground
            // all read colCount and rowCount.
            this.colCount = colCount;
            this.rowCount = rowCount;

            // Total tile yang akan digunakan
            var totalTilesCount = colCount * rowCount;

            // The neighbour table must exist before ShuffleColors runs, because the random branch
            // sizes its loop by moves.Count and tests the result with CekPossibleMoves.
            IsiMoves(totalTilesCount);
            // Generate Color per Tile
            tileColors = ShuffleColors();

            // Inisialisasi variabel
            nullCounter = totalTilesCount;
            // nullCounter starts with every cell counted as unsettled, and each drop-in completion
            // counts one down.
            tileFirstInitCounter = 0;

            // Menghapus board yang ada
            var board = GameObject.Find("GameBoard");
            if (board != null)
            {
                // The previous board object is destroyed along with its children, so a reset
                // builds everything again from the start.
                Destroy(board);
            }
            board = new GameObject("GameBoard");

            // Memanggil fungsi untuk mengatur board
            StartCoroutine(generateBoardItem(0, totalTilesCount, board, 0.015f));

        }

        /// <summary>
        /// Adds up to six neighbours per cell: straight up and down, plus four diagonals. For an
        /// even index the same-row side neighbours lie higher (KiriAtas/KananAtas) and the next-row
        /// ones lower. For an odd index the same-row side neighbours lie lower and the previous-row
        /// ones higher. Example with colCount 10: cell 12 gets 2, 22, 11, 13, 21 and 23. Index
        /// parity equals column parity only while colCount is even.
        /// </summary>
        public void IsiMoves(int totalTilesCount)
        {
            for (int i = 0; i < totalTilesCount; i++)
            {
                bool isGenap = i % 2 == 0;
                bool isGanjil = i % 2 == 1;
                bool isKiri = i % colCount == 0;
                bool isKanan = i % colCount == colCount - 1;
                bool isAtas = i >= 0 && i < colCount;
                // With totalTilesCount 80 and colCount 10, indexes 70 to 79 form the bottom row
                // and have no downward neighbours.
                bool isBawah = i >= totalTilesCount - colCount;
                if (!isAtas)
                {
                    moves.AddMove(i, i - colCount, Moves.Direction.Atas);
                }
                if (!isBawah)
                {
                    moves.AddMove(i, i + colCount, Moves.Direction.Bawah);
                }

                if (!isKiri)
                {
                    if (isGenap)
                    {
                        moves.AddMove(i, i - 1, Moves.Direction.KiriAtas);
                    }
                    else if (!isGenap)
                    {
                        moves.AddMove(i, i - 1, Moves.Direction.KiriBawah);
                    }
                }

                if (!isKanan)
                {
                    if (isGenap)
                    {
                        moves.AddMove(i, i + 1, Moves.Direction.KananAtas);
                    }
                    else if (!isGenap)
                    {
                        moves.AddMove(i, i + 1, Moves.Direction.KananBawah);
                    }
                }

                // cek bawah genap
                if (isGenap && !isKiri && !isBawah)
                {
                    moves.AddMove(i, i + colCount - 1, Moves.Direction.KiriBawah);
                }
                if (isGenap && !isKanan && !isBawah)
                {
                    moves.AddMove(i, i + colCount + 1, Moves.Direction.KananBawah);
                }


                // cek atas ganjil
                if (isGanjil && !isKiri && !isAtas)
                {
                    moves.AddMove(i, i - colCount - 1, Moves.Direction.KiriAtas);
                }
                if (isGanjil && !isKanan && !isAtas)
                {
                    moves.AddMove(i, i - colCount + 1, Moves.Direction.KananAtas);
                }
            }
        }

        // Menghasilkan warna untuk setiap tile secara acak
        public Dictionary<int, int> ShuffleColors()
        {
            // The random branch recurses until CekPossibleMoves finds a chain of three, so a board
            // it returns always offers at least one move. The tutorial branch returns its fixed
            // layout without that check.
            Dictionary<int, int> tileColors = new Dictionary<int, int>();
            // The fixed layout is used until the tutorial dialogue has been shown, so the first
            // game always starts with the same board.
            if (!Core.Instance.dialogueManager.IsDialogueShown(DialogueID.Match3Hex_Tutorial))
            {
                for (int i = 0; i < tutorialTileColors.Length; i++)
                {
                    tileColors[i] = tutorialTileColors[i];
                }
                return tileColors;
            }
            // Loop melalui setiap tile
            for (int i = 0; i < moves.Count; i++)
            {
               
                // Menghasilkan warna secara acak
                int color = UnityEngine.Random.Range(0, jumlahWarna);
                // Each colour is drawn independently, so any colour may appear on any cell.
                tileColors[i] = color;
            }
            // Cek apakah masih terdapat possible moves pada board
            bool isPossibleMoves = CekPossibleMoves(tileColors);
            if (!isPossibleMoves)
            {
                // An unplayable layout is thrown away and a new one is drawn. There is no limit on
                // retries, so this ends only when a playable layout comes up.
                return ShuffleColors();
            }
            return tileColors;
        }

        // Mengecek dan memutuskan apakah ada kemungkinan gerakan yang dapat dilakukan pada board
        public bool CekPossibleMoves(Dictionary<int, int> tileColors)
        {
            // chainLength starts at 1 for the tile itself, so two same-coloured neighbours of one
            // tile make a chain of three. Only chains that pass through a single tile's direct
            // neighbours are found.
            foreach (var tile in moves)
            {
                // The count starts again for every cell, so neighbours of different cells are
                // never combined into one chain.
                int chainLength = 1;
                int tileINDEX = tile.Key;
                foreach (int selfTileIndex in tile.Value.Keys)
                {
                    // This indexes tileColors for every neighbour, so each cell in the neighbour
                    // table needs an entry; empty cells hold -1 and only match other -1 cells.
                    if (tileColors[tileINDEX] == tileColors[selfTileIndex])
                    {
                        chainLength++;
                        if (chainLength > 2)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        // Generate items on the board
        IEnumerator generateBoardItem(int index, int totalTilesCount, GameObject parent, float delayTime)
        {
            // Each pass creates four objects on one cell: field background, tile background,
            // collider and coloured tile. All are parented to the GameBoard object, so destroying
            // it removes the whole board.
            while (index < totalTilesCount)
            {
                var posisi = WorldFromIndex(index);

                GameObject fieldBackground = Instantiate(Resources.Load<GameObject>("Match3Hexagonal/field_tile"));
                fieldBackground.transform.localPosition = posisi;
                fieldBackground.transform.localScale = Vector3.Scale(fieldBackground.transform.localScale, new Vector3(boardScale, boardScale, boardScale));
                // DOTween's From() plays the tween from the given value back to the current one.
                // Here each background spins half a turn and fades in from 0.5 alpha into place.
                fieldBackground.transform.DORotate(new Vector3(0f, 0f, 180f), 0.5f, RotateMode.LocalAxisAdd).From();
                fieldBackground.GetComponent<SpriteRenderer>().DOFade(0.5f, 0.3f).From();
                fieldBackground.transform.SetParent(parent.transform, true);

                GameObject tileBackground = GenerateTileBackground(index);
                tileBackground.transform.localPosition = posisi;
                tileBackground.transform.localScale = Vector3.Scale(tileBackground.transform.localScale, new Vector3(boardScale, boardScale, boardScale));
                tileBackground.transform.DORotate(new Vector3(0f, 0f, 180f), 0.5f, RotateMode.LocalAxisAdd).From();
                tileBackground.GetComponent<SpriteRenderer>().DOFade(0.5f, 0.3f).From();
                tileBackground.transform.SetParent(parent.transform, true);

                GameObject tileCollider = Instantiate(Resources.Load<GameObject>("Match3Hexagonal/tile_collider"));
                tileCollider.transform.localPosition = posisi;
                tileCollider.transform.localScale = Vector3.Scale(tileCollider.transform.localScale, new Vector3(boardScale, boardScale, boardScale));
                tileCollider.name = "tile_collider_" + index;
                // The collider's name carries the index that Update parses back when the collider
                // is hit.
                tileCollider.transform.SetParent(parent.transform, true);

                GameObject tile = GenerateTile(tileColors[index]);
                tile.transform.localPosition = posisi;
                tile.transform.localScale = Vector3.Scale(tile.transform.localScale, new Vector3(boardScale, boardScale, boardScale));
                // The tile is registered at once, even though its drop tween is still running;
                // EvaluateTile ignores touches on it while DOTween reports it as tweening.
                tiles[index] = tile;

                float durasi = 0.5f;
                float easeAmplitude = DOTween.defaultEaseOvershootOrAmplitude;
                // drop from top
                var posisiAwal = new Vector2(posisi.x, posisi.y + deltaY);
                // Colour-0 tiles start rowCount rows above their cell and fall for 1 s with a
                // third of the default overshoot. Other tiles fall only one row, over 0.7 s.
                if (tileColors[index] == 0)
                {
                    posisiAwal = new Vector2(posisi.x, posisi.y + deltaY * rowCount);
                    durasi = 1f;
                    easeAmplitude = easeAmplitude / 3f;
                }
                else
                {
                    durasi = 0.7f;
                }

                tile.transform.SetParent(parent.transform, true);
                // Each drop's completion counts the tile as settled; after the last one,
                // tileFirstInitCounter equals the cell count and gameReadyEvent fires.
                tile.transform.DOLocalMove(posisiAwal, durasi).SetEase(Ease.OutBack, easeAmplitude).From().OnComplete(() =>
                {
                    nullCounter--;
                    tileFirstInitCounter++;
                    if (isGameReady())
                    {
                        gameReadyEvent.Invoke();
                    }
                    return;
                });

                // Menunggu selama durasi tertentu sebelum melakukan iterasi berikutnya
                yield return new WaitForSeconds(delayTime);
                index++;
            }
        }

        // Membuat background untuk tile berdasarkan indeks
        public GameObject GenerateTileBackground(int index)
        {
            var tileBackground = Instantiate(Resources.Load<GameObject>("Match3Hexagonal/tile_background"));
            tileBackground.name = "tile_background_" + index;
            // Using the index as the sorting order draws later cells over earlier ones, so
            // overlapping hex edges stack in a fixed order.
            tileBackground.GetComponent<SpriteRenderer>().sortingOrder = index;

            // resolve type
            bool isGenap = index % 2 == 0;
            bool isGanjil = index % 2 == 1;
            bool isKiri = index % colCount == 0;
            bool isKanan = index % colCount == colCount - 1;
            bool isAtas = index >= 0 && index < colCount;
            bool isBawah = index >= (colCount * rowCount - colCount);

            // The corner and edge sprites are chosen from position alone, and corners are tested
            // before the plain edges. Example with a 10-by-8 board: 0 is KiriAtas, 9 KananAtas, 10
            // Kiri, 70 KiriBawah and 75 BawahGanjil.
            TileBackgroundController.SpriteNames type = TileBackgroundController.SpriteNames.Biasa1;

            if (isAtas && isKiri)
            {
                type = TileBackgroundController.SpriteNames.KiriAtas;
            }
            else if (isAtas && !isKiri && !isKanan && isGanjil)
            {
                type = TileBackgroundController.SpriteNames.AtasGanjil;
            }
            else if (isAtas && !isKiri && !isKanan && isGenap)
            {
                type = TileBackgroundController.SpriteNames.AtasGenap;
            }
            else if (isAtas && isKanan)
            {
                type = TileBackgroundController.SpriteNames.KananAtas;
            }
            else if (isKiri && !isAtas && !isBawah)
            {
                type = TileBackgroundController.SpriteNames.Kiri;
            }
            else if (isKanan && !isAtas && !isBawah)
            {
                type = TileBackgroundController.SpriteNames.Kanan;
            }
            else if (isBawah && isKiri)
            {
                type = TileBackgroundController.SpriteNames.KiriBawah;
            }
            else if (isBawah && !isKiri && !isKanan && isGenap)
            {
                type = TileBackgroundController.SpriteNames.BawahGenap;
            }
            else if (isBawah && !isKiri && !isKanan && isGanjil)
            {
                type = TileBackgroundController.SpriteNames.BawahGanjil;
            }
            else if (isBawah && isKanan)
            {
                type = TileBackgroundController.SpriteNames.KananBawah;
            }
            else
            {
                // biasa
                var v = UnityEngine.Random.Range(1, 4);
                if (v == 1)
                {
                    type = TileBackgroundController.SpriteNames.Biasa1;
                }
                else if (v == 2)
                {
                    type = TileBackgroundController.SpriteNames.Biasa2;
                }
                else if (v == 3)
                {
                    type = TileBackgroundController.SpriteNames.Biasa3;
                }
            }
            tileBackground.GetComponent<TileBackgroundController>().setSprite(type);

            return tileBackground;
        }

        // Membuat tile dengan warna tertentu
        public GameObject GenerateTile(int tileColor)
        {
            var tile = Instantiate(Resources.Load<GameObject>("Match3Hexagonal/tile"));
            // Every tile has the same name, unlike the colliders; cells are found through the
            // tiles dictionary, never by name.
            tile.name = "tile";
            tile.GetComponent<TileController>().SetTileColor(tileColor);

            return tile;
        }

        // Memeriksa apakah game sudah siap dimainkan
        public bool isGameReady()
        {
            // Before the last drop-in completes this is false, and ResetGame refuses to rebuild
            // the board in that state.
            return tileFirstInitCounter >= colCount * rowCount;
        }

        // Evaluasi tile yang dipilih oleh pemain
        public void EvaluateTile(int index)
        {
            // Jika objek tile pada indeks yang diberikan null, keluar dari metode
            if (tiles[index] == null)
            {
                // Cleared, moved-away and shuffling cells hold null, so touching them does
                // nothing.
                return;
            }

            // Jika tile sedang dalam proses tweening, keluar dari metode
            if (DOTween.IsTweening(tiles[index].transform))
            {
                // Tiles that are still falling or sliding cannot be selected, which keeps a path
                // from including a cell whose tile has not arrived yet.
                return;
            }

            // Jika tidak ada tile yang sudah dipilih
            if (selectedTileIndexes.Count == 0)
            {
                AddToSelection(index);
                return;
            }

            // Mendapatkan indeks tile terakhir yang dipilih
            int lastIndex = selectedTileIndexes[selectedTileIndexes.Count - 1];

            // Jika indeks tile yang diberikan sama dengan indeks tile terakhir yang dipilih, keluar dari metode
            if (index == lastIndex)
            {
                // Holding the pointer on the current end of the path fires every frame, and this
                // check makes those repeats do nothing.
                return;
            }

            // Jika sedang dalam mode pengeboman, hapus tile terakhir yang dipilih dan tambahkan tile yang dipilih sekarang
            if (isBombing)
            {
                // In bomb mode the new tile replaces the old one. The selection then contains
                // index, so the Contains check below returns before any adjacency or colour test.
                RemoveFromSelection(lastIndex);
                AddToSelection(index);
            }

            // Jika jumlah tile yang sudah dipilih lebih dari satu
            if (selectedTileIndexes.Count >= 2)
            {
                // Mendapatkan indeks tile kedua dari akhir
                int belowlastIndex = selectedTileIndexes[selectedTileIndexes.Count - 2];

                // Jika indeks tile kedua dari akhir sama dengan indeks tile yang diberikan
                if (belowlastIndex == index)
                {
                    // Menghapus tile terakhir yang dipilih
                    RemoveFromSelection(lastIndex);

                    // Mengatur arah pergerakan tile menjadi None
                    tiles[index].GetComponent<TileController>().setDirection(Moves.Direction.None);
                    return;
                }
            }

            // Jika tile yang dipilih sudah ada dalam daftar tile yang dipilih
            if (selectedTileIndexes.Contains(index))
            {
                return;
            }

            bool adjacent = false;
            // GetDirection returns None for cells that are not in lastIndex's neighbour list, so
            // only a neighbour can extend the path.
            var _dir = moves.GetDirection(lastIndex, index);
            if (_dir != Moves.Direction.None)
            {
                adjacent = true;
            }
            bool sameColorCheck = false;
            // A cleared cell (-1) never matches, even if the path's end had somehow also been
            // cleared.
            if (tileColors[index] != -1)
            {
                if (tileColors[index] == tileColors[lastIndex])
                {
                    sameColorCheck = true;
                }
            }
            bool totalCheck = adjacent && sameColorCheck;
            if (totalCheck)
            {
                AddToSelection(index);
                // The arrow is stored on the previous tile and points toward the new one;
                // RemoveFromSelection and ExecuteSelection reset it to None.
                tiles[lastIndex].GetComponent<TileController>().setDirection(_dir);
            }
        }

        // Tambah tile ke daftar yang dipilih
        public void AddToSelection(int index)
        {
            if (isBombing)
            {
                if (selectedTileIndexes.Count != 0)
                {
                    // This removes the single bomb target before the new one is added, keeping the
                    // bomb selection at one tile.
                    RemoveFromSelection(selectedTileIndexes[0]);
                }
            }
            selectedTileIndexes.Add(index);
            tiles[index].GetComponent<TileController>().AnimateHighlight();

            SoundManager.PlaySFX(SoundManager.LoadFromGroup("HG_drag"), false, 0f, float.MaxValue, float.MaxValue, default);

            // The dialogue manager receives "tile_selected" on every addition, including the first
            // tile of a path.
            Core.Instance.dialogueManager.DialogueEvent.Invoke("tile_selected");
        }

        // Remove tile dari daftar yang dipilih
        public void RemoveFromSelection(int index)
        {
            // List.Remove drops only the first occurrence; EvaluateTile never adds an index twice,
            // so this empties the cell's slot in the path.
            selectedTileIndexes.Remove(index);
            tiles[index].GetComponent<TileController>().AnimateIdle();
            tiles[index].GetComponent<TileController>().setDirection(Moves.Direction.None);
        }

        // Eksekusi tile yang dipilih
        public void ExecuteSelection()
        {
            int matchCount = selectedTileIndexes.Count;
            bool canExecute = false;
            // A normal path needs at least three tiles; in bomb mode a single tile is enough.
            if (matchCount > 2 || (isBombing && matchCount > 0))
            {
                canExecute = true;
            }

            if (canExecute)
            {
                List<int> selectedTileIndexesTemp = new List<int>();
                List<int> colorList = new List<int>();
                foreach (var tileIndex in selectedTileIndexes)
                {
                    // The indexes and colours are copied before tileColors is overwritten with -1,
                    // so tilesExecutedEvent still reports each tile's original colour in path
                    // order.
                    selectedTileIndexesTemp.Add(tileIndex);
                    colorList.Add(tileColors[tileIndex]);
                    var color = tileColors[tileIndex];
                    tileColors[tileIndex] = -1;
                    var tile = tiles[tileIndex];
                    // Marking the cell empty in both dictionaries before DropTiles runs is what
                    // lets DropTiles find the gap and fill it.
                    tiles[tileIndex] = null;
                    nullCounter++;

                    if (color == 0)
                    {
                        // Honey
                        tile.transform.Find("isi").GetComponent<SpriteRenderer>().sortingLayerName = "UI Canvas";
                        tile.GetComponent<TileController>().AnimateIdle();
                        // The same random value sets the spin (180 to 360 degrees) and the flight
                        // time (0.5 to 1 s), so a slower honey tile also spins further.
                        var rand = UnityEngine.Random.Range(0.5f, 1f);
                        tile.transform.DORotate(new Vector3(0f, 0f, -360f * rand), 1f, RotateMode.Fast);

                        var durasiDropHoney = rand * 1f;
                        tile.transform.DOMove(new Vector2(posisiHoneyX, posisiHoneyY), durasiDropHoney).OnComplete(() =>
                        {
                            tile.transform.DOKill();
                            // The honey tile is destroyed and counted only when its flight ends,
                            // so honeyReceivedEvent fires once per honey tile, each at its own
                            // time.
                            Destroy(tile);
                            honeyReceivedEvent.Invoke();
                            return;
                        }).SetEase(Ease.InBack);
                    }
                    else
                    {
                        tile.GetComponent<TileController>().AnimateHancur();
                    }
                    tile.GetComponent<TileController>().setDirection(Moves.Direction.None);
                }
                // The selection is emptied before DropTiles so that no index in it can refer to a
                // cell whose tile has just moved.
                selectedTileIndexes.Clear();
                DropTiles();
                tilesExecutedEvent.Invoke(new TilesExecutionEventArgument(selectedTileIndexesTemp.ToArray(), colorList.ToArray()));
                if (isBombing)
                {
                    // bombUsedEvent fires after tilesExecutedEvent, but isBombing stays true;
                    // turning it off is left to SetBombEnabled.
                    bombUsedEvent.Invoke();
                }

                SoundManager.PlaySFX("HG_removed", false, 0f, float.MaxValue, float.MaxValue, default);

                Core.Instance.dialogueManager.DialogueEvent.Invoke("tile_matched");
            }
            else
            {
                // A path that is too short is dropped without any change to the board.
                foreach (var tileIndex in selectedTileIndexes)
                {
                    TileController tileController = tiles[tileIndex].GetComponent<TileController>();
                    tileController.AnimateIdle();
                    tileController.setDirection(Moves.Direction.None);
                }
                selectedTileIndexes.Clear();
            }
        }

        public void SetBombEnabled(bool status)
        {
            isBombing = status;
            // The event fires on every call, even when status does not change.
            bomSetEnabledEvent.Invoke(status);
        }

        public bool IsBombEnabled()
        {
            return isBombing;
        }

        // Drop tile bila ada space kosong
        public void DropTiles()
        {
            // Cells are walked from the highest index down, so lower rows fill first. A tile
            // pulled from above leaves its old cell at -1; that cell has a smaller index, so the
            // same pass reaches it later and fills it in turn.
            for (int i = tiles.Count - 1; i >= 0; i--)
            {
                if (tileColors[i] == -1)
                {
                    // Get Upper TileIndex
                    int upperTileIndex = GetClosestUpper(i);
                    // Example with colCount 10: if 25 and 15 are empty and 5 holds a tile, cell 25
                    // takes the tile from 5. Later in the pass, 15 and then 5 find nothing above
                    // and receive new tiles.
                    if (upperTileIndex != -1)
                    {
                        // Transfer Tile
                        tileColors[i] = tileColors[upperTileIndex];
                        tileColors[upperTileIndex] = -1;

                        float a = 0.5f;
                        // A moved tile keeps its identity and only changes cells, so nullCounter
                        // does not change here; the reshuffle check still runs when the tile
                        // lands.
                        tiles[upperTileIndex].transform.DOLocalMove(WorldFromIndex(i), a).SetEase(Ease.OutBack).OnComplete(() =>
                        {
                            if (nullCounter == 0 && !CekPossibleMoves(tileColors))
                            {
                                ResetTiles();
                            }
                            return;
                        });
                        tiles[i] = tiles[upperTileIndex];
                        tiles[upperTileIndex] = null;
                    }
                    else
                    {
                        //posisi awal 
                        var tileColor = UnityEngine.Random.Range(0, jumlahWarna);
                        tileColors[i] = tileColor;
                        var _posisi = WorldFromIndex(i);
                        // A new tile is placed at its cell and then tweened From a point rowCount
                        // rows higher, so it falls the full board height into place.
                        var posisi = new Vector2(_posisi.x, _posisi.y + (rowCount * deltaY));
                        var tile = GenerateTile(tileColor);
                        tile.transform.position = _posisi;
                        tiles[i] = tile;
                        // Filling the cell counts it as settled at once. The reshuffle check
                        // therefore waits for the last filled cell's tween callback rather than
                        // the last spawn.
                        nullCounter--;

                        var board = GameObject.Find("GameBoard");
                        if (board != null)
                        {
                            tile.transform.SetParent(board.transform, true);
                        }

                        tile.transform.DOLocalMove(posisi, 0.5f).From().SetEase(Ease.OutBack).OnComplete(() =>
                        {
                            // Once nothing is missing or moving and no chain of three exists, the
                            // board reshuffles; ShuffleColors only returns layouts that have a
                            // move.
                            if (nullCounter == 0 && !CekPossibleMoves(tileColors))
                            {
                                ResetTiles();
                            }
                            return;
                        });
                    }
                }
            }
        }

        // mengembalikan tile pertama yg sejenis
        public int GetClosestUpper(int index)
        {
            // The search moves up one row at a time, skipping empty cells, and returns -1 when it
            // leaves the top row. Only tileColors is read, so a cell whose tile is shuffling still
            // counts as occupied.
            int idx = index - colCount;
            if (idx < 0)
            {
                return -1;
            }
            if (tileColors[idx] == -1)
            {
                return GetClosestUpper(idx);
            }
            else
            {
                return idx;
            }
        }

        //shuffle all tile with new Order
        public void ResetTiles()
        {
            // Any current selection is dropped, since its tiles leave their cells while shuffling.
            while (selectedTileIndexes.Count > 0)
            {
                RemoveFromSelection(selectedTileIndexes[0]);
            }

            // The new colours are stored right away but applied to each tile only at the top of
            // its flight, so the visible colour changes while the tile is off its cell.
            tileColors = ShuffleColors();

            Dictionary<int, GameObject> _tiles = new Dictionary<int, GameObject>();
            // The loop below writes into tiles, so it enumerates a copy instead of the dictionary
            // itself.
            foreach (var entry in tiles)
            {
                _tiles[entry.Key] = entry.Value;
            }

            foreach (var entry in _tiles)
            {
                if (entry.Value != null)
                {
                    var _index = entry.Key;
                    var _tile = entry.Value;

                    var randTime = UnityEngine.Random.Range(0.4f, 1f);
                    var cons = 1f;
                    var t1 = randTime * cons;
                    var t3 = cons - t1;
                    // Each tile rises for t1, waits t3 = 1 - t1 and returns for t2 = t1, taking 1
                    // + t1 seconds overall. Example: randTime 0.6 gives 0.6 s up, 0.4 s wait and
                    // 0.6 s back, or 1.6 s.
                    var t2 = randTime * cons;

                    this.shuffleSequence[_index] = DOTween.Sequence();
                    // The cell holds null until its tile returns, so EvaluateTile ignores it
                    // during the shuffle.
                    this.tiles[_index] = null;

                    var seq1 = _tile.transform.DOLocalMove(new Vector3(0f, 5f, 0f), t1).SetEase(Ease.InBack).OnStart(() =>
                    {
                        // Counting happens when the rise starts and is undone when the return
                        // ends. While any tile is away, nullCounter is above zero and no DropTiles
                        // callback can start a second reshuffle.
                        shuffleCounter++;
                        nullCounter++;
                        return;
                    }).OnComplete(() =>
                    {
                        _tile.GetComponent<TileController>().SetTileColor(tileColors[_index]);
                        return;
                    });
                    var seq2 = _tile.transform.DOLocalMove(WorldFromIndex(entry.Key), t2).SetEase(Ease.OutBack).OnComplete(() =>
                    {
                        shuffleSequence.Remove(_index);
                        // The tile returns to the same index it left, so only its colour has
                        // changed after the shuffle.
                        tiles[_index] = _tile;
                        shuffleCounter--;
                        nullCounter--;
                        return;
                    });
                    this.shuffleSequence[_index].Append(seq1).AppendInterval(t3).Append(seq2);

                    this.shuffleSequence[_index].Play();
                }
            }
        }

        public bool IsShuffling()
        {
            // This stays true until every tile's return tween has completed.
            return shuffleCounter > 0;
        }

        // Fungsi untuk mengakhiri permainan
        public void EndGame()
        {
            // Menghentikan animasi highlight pada tile yang dipilih
            foreach (var tileIndex in selectedTileIndexes)
            {
                // This plays the "Idle" animator state directly, where other methods go through
                // TileController.AnimateIdle.
                tiles[tileIndex].GetComponent<Animator>().Play("Idle");

                // Mengatur arah pergerakan tile menjadi None
                tiles[tileIndex].GetComponent<TileController>().setDirection(Moves.Direction.None);
            }
            // Menghapus semua indeks tile yang dipilih
            selectedTileIndexes.Clear();
            // This also fires bomSetEnabledEvent with false, whether or not bomb mode was on.
            SetBombEnabled(false);
        }

        // Fungsi untuk memulai kembali permainan
        public bool ResetGame()
        {
            // Callers get false while the board is still dropping in and nothing is reset; on true
            // the old board is destroyed and rebuilt with the same size.
            if (!isGameReady())
            {
                return false;
            }
            EndGame();
            GenerateBoard(colCount, rowCount);
            return true;
        }
    }

    /// <summary>
    /// Marked serializable so that listeners can be attached in the Unity Inspector; the other
    /// event classes below follow the same pattern.
    /// </summary>
    [System.Serializable]
    public class GameReadyEvent: UnityEvent
    {

    }

    [System.Serializable]
    public class TilesExecutedEvent : UnityEvent<TilesExecutionEventArgument>
    {

    }

    /// <summary>
    /// The two arrays are parallel: tileColors[k] is the colour that tileIndexes[k] had before it
    /// was cleared, in the order the path was dragged.
    /// </summary>
    public class TilesExecutionEventArgument
    {
        public int[] tileIndexes;
        public int[] tileColors;

        public TilesExecutionEventArgument(int[] tileIndexes, int[] tileColors)
        {
            this.tileIndexes = tileIndexes;
            this.tileColors = tileColors;
        }
    }

    [System.Serializable]
    public class HoneyReceivedEvent : UnityEvent
    {

    }

    [System.Serializable]
    public class BombSetEnabledEvent : UnityEvent<bool>
    {

    }

    [System.Serializable]
    public class BombUsedEvent : UnityEvent
    {

    }

    [System.Serializable]
    public class ShuffleOrbUsedEvent : UnityEvent
    {

    }
}
