/*
 * Runs an isometric room-decoration editor on a 12 by 14 cell grid. Carpets, furniture, items
 * placed on top of other furniture and animated movable pieces are built from a room model. Each
 * is mirrored into a per-cell occupancy table and ordered for drawing by sibling index. Taps from
 * the grid checker, presses on the operation bar and pointer events from characters all feed one
 * windowState value, which decides whether a tap selects, drags or is ignored. A placement is
 * committed only after the server answers a set or move call; then the room model, the occupancy
 * table and the view hierarchy are updated together. View lists and room lists share indices, so
 * removals write null and GetRoomData compacts them.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

namespace Quavibex {
    /// <summary>
    /// Holds the grid state for one room view. Setup must run before any input handler does,
    /// because grids, the view lists and baseMaths are only created in Initialized.
    /// </summary>
    public class WorshipGrid : MonoBehaviour {

        /// <summary>
        /// Layout numbers for the isometric tiles and the integer codes of windowState. The
        /// operation bar sends the same codes back as button ids.
        /// </summary>
        public static class Constants {
            /// <summary>
            /// Pixel size of one diamond tile; CreateBaseMath steps half of each per cell.
            /// </summary>
            public const float MathWidth = 72;
            public const float MathHeight = 38;
            /// <summary>
            /// Screen position of cell (0,0) inside the baseMathGrid parent.
            /// </summary>
            public const float OffSetX = 36;
            public const float OffSetY = 189;
            /// <summary>
            /// Cell counts along the first (x) and second (y) index of grids and baseMaths. Every
            /// footprint write assumes coordinates inside 0..11 and 0..13.
            /// </summary>
            public const int MathWidthCount = 12;
            public const int MathHeightCount = 14;
            /// <summary>
            /// windowState values. Normal has nothing picked, Select has a figurine picked and Move
            /// drags it. Pinch drags the main character. SelectMove and MoveMove are the picked and
            /// dragged states for movable pieces.
            /// </summary>
            public const int WindowStateNormal = 0;
            public const int WindowStateSelect = 1; 
            public const int WindowStateMove = 2; 
            public const int WindowStatePinch = 3;
            public const int WindowStateSelectMove = 4; 
            public const int WindowStateMoveMove = 5; 
        }

        /// <summary>
        /// Draw-order record built in Initialized: index is the position in carpetList or
        /// furnitureList, and depth is the rank used to sort siblings, with lower values placed
        /// first.
        /// </summary>
        private class FigurineData {
            public int index;
            public int depth;

            public FigurineData(int index, int depth) {
                this.index = index;
                this.depth = depth;
            }
        }

        /// <summary>
        /// Pairs a movable piece's model with its position in room.furnitures, so the spawned view
        /// can be handed that slot.
        /// </summary>
        private class MoveFigurineData {
            public int index;
            public Quavibex.Models.Figurine figurine;

            public MoveFigurineData(int index, Quavibex.Models.Figurine figurine) {
                this.index = index;
                this.figurine = figurine;
            }
        }

        [SerializeField]
        public WorshipMathChecker checker;
        [SerializeField]
        public Image gridImage;
        [SerializeField]
        public Button listButton;
        [SerializeField]
        public Button putAllButton;
        [SerializeField]
        public GameObject baseMathGrid;
        [SerializeField]
        private GameObject baseCarpetGrid;
        [SerializeField]
        private GameObject baseFurnitureGrid;
        [SerializeField]
        private GameObject baseSelectGrid;
        [SerializeField]
        private WorshipOperation operation;
        [SerializeField]
        private Material material;
        [SerializeField]
        private WorshipBaseMath baseMathPrefab;
        [SerializeField]
        private WorshipPinchDecision pinchDecision;

        /// <summary>
        /// Occupancy per cell, indexed [x][y]. Each cell keeps a bit per figurine type plus the
        /// list index of the carpet or furniture covering it.
        /// </summary>
        private WorshipGridData[][] grids;
        /// <summary>
        /// Highlight tiles in the same [x][y] shape, hidden except while a placement is being
        /// checked.
        /// </summary>
        private WorshipBaseMath[][] baseMaths;

        private Quavibex.Models.Room room;
        /// <summary>
        /// carpets and furnitures refer to the room's own list objects after Setup. carpetList and
        /// furnitureList hold one view per model at the same index, with null where no standalone
        /// view exists.
        /// </summary>
        private List<Quavibex.Models.Figurine> carpets;
        private List<WorshipFigurine> carpetList;
        private List<Quavibex.Models.Figurine> furnitures;
        private List<WorshipFigurine> furnitureList;

        /// <summary>
        /// Movable pieces. Each one's GetIndex is its position here, and removed ones are set to
        /// null so later indices stay valid.
        /// </summary>
        private List<WorshipCharacterFuniture> moveCharList;

        /// <summary>
        /// One of the Constants window-state codes; change it through ChangeWindowState so that
        /// buttons and highlights follow.
        /// </summary>
        private int windowState;
        private WorshipFigurine selectFigurine;
        /// <summary>
        /// The furniture a picked put-on item sits on, set by GetSelectFigurine. While it is
        /// non-null, the picked item rides on that base instead of owning grid cells.
        /// </summary>
        private WorshipFigurine parentSelectFigurine;
        /// <summary>
        /// The movable piece currently picked; when it is non-null, operation buttons and removals
        /// act on it rather than on selectFigurine.
        /// </summary>
        private WorshipCharacterFuniture selectMoveFuniture;

        private int scene;
        private int count;
        private int movePreView;
        /// <summary>
        /// Non-null only while a new item chosen from the list view is being placed. It switches
        /// the confirm call from MoveObject to SetObject and makes cancel discard the item.
        /// </summary>
        private string listItemId;

        private WorshipCharacterMain mainCharacter;

        private int roomType;

        /// <summary>
        /// Subscribes once for the component's lifetime; UpdateGrid rebuilds the content without
        /// subscribing again.
        /// </summary>
        private void Awake () {
            roomType = 0;
            this.windowState = 0;
            this.checker.onClickEvent += OnClickGridButton;
            this.operation.onClickEvent += OnClickOperationButton;
            this.pinchDecision.onPointerExitEvent += PinchEndDecision;
        }

        /// <summary>
        /// Server answer for a set or move. Builds the confirmed model, writes it into the
        /// room-list slot the view owns, returns the view from baseSelectGrid to its layer, then
        /// commits cells and draw order. Clearing listItemId makes the next confirm a MoveObject
        /// call.
        /// </summary>
        private void OnRpcSetMoveObject(JsonObject result, bool isSet = false) {
            Quavibex.Models.Figurine figurine = new Quavibex.Models.Figurine(result.dictionary);

            int index = 0;
            listItemId = null;
            this.putAllButton.interactable = true;

            // A picked mover takes precedence. Its room slot is GetMainIndex, not its position in
            // moveCharList.
            if (this.selectMoveFuniture != null) {
                index = this.selectMoveFuniture.GetMainIndex();
                // The Count check skips the write when the slot is out of range. For new items the
                // slot was reserved with a null in OnCloseListView.
                if (this.room.furnitures.Count > index) {
                    this.room.furnitures[index] = figurine;
                }
                this.selectMoveFuniture.SetState(0);
                // Movers always return to baseFurnitureGrid; carpets and furniture return to the
                // layer of their own type below.
                this.selectMoveFuniture.transform.SetParent(this.baseFurnitureGrid.transform, false);
                this.SettingMoveFigurine();
            } else {
                // Carpets and furniture use GetIndex both as their view-list position and as their
                // room-list slot.
                index = this.selectFigurine.GetIndex();
                this.selectFigurine.SetState(0);
                if (this.selectFigurine.GetFigurineType() == WorshipFigurine.Constants.FigurineTypeCarpet) {
                    if (this.room.carpets.Count > index) {
                        this.room.carpets[index] = figurine;
                    }
                    this.selectFigurine.transform.SetParent(this.baseCarpetGrid.transform, false);
                } else if (this.selectFigurine.GetFigurineType() == WorshipFigurine.Constants.FigurineTypeFurniture) {
                    if (this.room.furnitures.Count > index) {
                        this.room.furnitures[index] = figurine;
                    }
                    this.selectFigurine.transform.SetParent(this.baseFurnitureGrid.transform, false);
                }
                // Commits the dragged position to grids and sibling order and returns to Normal.
                this.SettingFigurine();
            }
        }

        /// <summary>
        /// Runs after the server confirmed that everything in the room was removed.
        /// </summary>
        public void OnRpcUnsetAllObject() {
            this.AllReceipt();
        }

        /// <summary>
        /// Runs after the server confirmed that the picked piece was removed.
        /// </summary>
        public void OnRpcUnsetObject() {
            this.Receipt();
        }

        /// <summary>
        /// First build from a room; a null room leaves the component untouched. carpets and
        /// furnitures then point at the room's lists, so index writes through room are seen through
        /// them as well.
        /// </summary>
        public void Setup(Quavibex.Models.Room room) {
            if (room == null) {
                return;
            }
            this.room = room;
            this.carpets = this.room.carpets;
            this.furnitures = this.room.furnitures;
            this.Initialized();
        }

        /// <summary>
        /// Rebuild for a new room model. ResetParam clears cells and destroys the carpet, furniture
        /// and mover views. The old main character is then destroyed, because Initialized spawns a
        /// fresh one.
        /// </summary>
        public void UpdateGrid(Quavibex.Models.Room room) {
            if (room == null) {
                return;
            }
            ResetParam();

            for (int i = 0; i < this.moveCharList.Count; i++) {
                Destroy(this.moveCharList[i].gameObject);
            }
            this.moveCharList = new List<WorshipCharacterFuniture>();
            Destroy(this.mainCharacter.gameObject);

            this.room = room;
            this.carpets = this.room.carpets;
            this.furnitures = this.room.furnitures;
            this.Initialized();
        }

        /// <summary>
        /// Repeated values return early. windowState is written directly, so none of
        /// ChangeWindowState's per-state steps (hiding highlights, toggling buttons) run; only the
        /// operation bar is told.
        /// </summary>
        public void ChangeRoomType(int roomType) {
            if (this.roomType == roomType) {
                return;
            }

            this.roomType = roomType;
            windowState = 0;
            operation.ChangeState(windowState, this.roomType);
        }

        /// <summary>
        /// Builds everything from carpets and furnitures in a fixed order: empty occupancy table,
        /// carpet views and cells, standalone furniture, put-on items, movable pieces, draw order,
        /// main character, highlight tiles, then button state.
        /// </summary>
        private void Initialized () {
            listButton.interactable = true;

            grids = new WorshipGridData[Constants.MathWidthCount][];
            for (int i = 0; i < grids.Length; i++) {
                grids[i] = new WorshipGridData[Constants.MathHeightCount];
                for (int j = 0; j < grids[i].Length; j++) {
                    WorshipGridData worshipGridData = new WorshipGridData();
                    grids[i][j] = worshipGridData;
                }
            }

            carpetList = new List<WorshipFigurine>();

            // Each carpet marks its footprint backwards from its anchor (gridX, gridY). An anchor
            // at (5,7) with width 2 and depth 3 covers x 5,4 and y 7,6,5. Reversed swaps width and
            // depth, so the turned piece covers x 5,4,3 and y 7,6.
            for (int i = 0; i < carpets.Count; i++) {
                int width = carpets[i].gridWidth;
                int depth = carpets[i].gridDepth;
                if (carpets[i].reversed == WorshipFigurine.Constants.Reversed) {
                    width = carpets[i].gridDepth;
                    depth = carpets[i].gridWidth;
                }
                for (int j = carpets[i].gridX; j > carpets[i].gridX - width; j--) {
                    for (int k = carpets[i].gridY; k > carpets[i].gridY - depth; k--) {
                        grids[j][k].SetCarpet(carpets[i], i);
                    }
                }

                // Views are built in code. Each gets its own material from Instantiate, so
                // changing one view's material leaves the others alone.
                GameObject carpetObj = new GameObject("carpetObj");
                WorshipCarpet worshipCarpet = carpetObj.AddComponent<WorshipCarpet>();
                RectTransform rct = carpetObj.AddComponent<RectTransform>();
                rct.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Bottom, 0, 0);
                worshipCarpet.transform.SetParent(this.baseCarpetGrid.transform, false);
                worshipCarpet.Setup(carpets[i], i, Instantiate(material));
                carpetList.Add(worshipCarpet);
            }

            furnitureList = new List<WorshipFigurine>();
            this.moveCharList = new List<WorshipCharacterFuniture>();

            List<MoveFigurineData> moveFurniture = new List<MoveFigurineData>();
            List<WorshipFurniture> putFurniture = new List<WorshipFurniture>();

            // furnitureList gets one entry per room furniture, which keeps both lists
            // index-aligned. Movable pieces get null, and put-on items get their view even when
            // they end up riding on another piece.
            for (int i = 0; i < furnitures.Count; i++) {
                if (furnitures[i].type == WorshipFigurine.Constants.FurnitureTypeMove) {
                    moveFurniture.Add(new MoveFigurineData(i, furnitures[i]));
                    furnitureList.Add(null);
                } else {
                    int width = furnitures[i].gridWidth;
                    int depth = furnitures[i].gridDepth;
                    if (furnitures[i].reversed == WorshipFigurine.Constants.Reversed) {
                        width = furnitures[i].gridDepth;
                        depth = furnitures[i].gridWidth;
                    }
                    GameObject funitureObj = new GameObject("furnitureObj");

                    // Put-on items are held back until every standalone piece has written its
                    // cells, because CheckPutFurniture looks for furniture under their anchor.
                    bool isPutFuniture = false;
                    if (furnitures[i].type == WorshipFigurine.Constants.FurnitureTypePutFunriture) {
                        isPutFuniture = true;
                    }
                    WorshipFurniture worshipFunirture = funitureObj.AddComponent<WorshipFurniture>();

                    RectTransform rct = funitureObj.AddComponent<RectTransform>();
                    rct.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Bottom, 0, 0);
                    rct.sizeDelta = Vector2.zero;
                    worshipFunirture.Setup(furnitures[i], i, Instantiate(material));

                    var furniture = worshipFunirture as WorshipFigurine;
                    furnitureList.Add(furniture);

                    if (!isPutFuniture) {
                        worshipFunirture.transform.SetParent(this.baseFurnitureGrid.transform, false);
                        // Standalone furniture writes its footprint under its room index, the same
                        // backward walk from the anchor that carpets use.
                        for (int j = furnitures[i].gridX; j > furnitures[i].gridX - width; j--) {
                            for (int k = furnitures[i].gridY; k > furnitures[i].gridY - depth; k--) {
                                grids[j][k].SetFurniture(furnitures[i], i);
                            }
                        }
                    } else {
                        putFurniture.Add(worshipFunirture);
                    }
                }
            }

            // CheckPutFurniture must follow the loop above, since it reads the furniture cells
            // that loop wrote.
            CheckPutFurniture(putFurniture);
            SetMoveFurniture(moveFurniture);

            // Depth ranking: one slot per view, filled the first time the shell walk below reaches
            // any of that figurine's cells.
            var furnitureDatas = new FigurineData[furnitureList.Count];
            var carpetDatas = new FigurineData[carpetList.Count];

            // Both lists are indexed by figurineType - 1, so the carpet type code must select slot
            // 0 and the furniture type code slot 1.
            var FigurineDataLists = new List<FigurineData[]>() { carpetDatas, furnitureDatas };

            var figurineCounts = new List<int>() { carpetList.Count, furnitureList.Count };

            int depthX = Constants.MathHeightCount;
            // Walks L-shaped shells where max(x, y) = i; for i = 2, j = 0..4 visits (0,2), (1,2),
            // (2,0), (2,1), (2,2). Cells past 11 in x or 13 in y are skipped, so letting i run to
            // 14 covers the whole table.
            for (int i = 0; i <= depthX; i++) {
                int decisionY = i * 2 + 1;
                for (int j = 0; j < decisionY; j++) {
                    int decisionIndexX = (j > i ? i : j);
                    int decisionIndexY = (j < i ? i : j - i);

                    if (decisionIndexX >= Constants.MathWidthCount) {
                        continue;
                    }

                    if (decisionIndexY >= Constants.MathHeightCount) {
                        continue;
                    }

                    int state = grids[decisionIndexX][decisionIndexY].GetState();
                    // Takes one type bit per pass, furniture before carpet; a state holding only
                    // other bits stops the loop.
                    while(state > 0) {
                        int figurineType = 2;
                        if((state & WorshipFigurine.Constants.FigurineTypeFurniture) == WorshipFigurine.Constants.FigurineTypeFurniture) {
                            figurineType = WorshipFigurine.Constants.FigurineTypeFurniture;
                            state -= WorshipFigurine.Constants.FigurineTypeFurniture;
                        } else if ((state & WorshipFigurine.Constants.FigurineTypeCarpet) == WorshipFigurine.Constants.FigurineTypeCarpet) {
                            figurineType = WorshipFigurine.Constants.FigurineTypeCarpet;
                            state -= WorshipFigurine.Constants.FigurineTypeCarpet;
                        } else {
                            break;
                        }
                        int figurineIndex = grids[decisionIndexX][decisionIndexY].GetFigurineIndex(figurineType);

                        // Only the first visit ranks a figurine; later cells of the same piece are
                        // ignored.
                        if (FigurineDataLists[figurineType-1][ figurineIndex] == null) {

                            // Counts the distinct pieces of this type that have a cell at or
                            // beyond this one in both x and y, itself included. Depth is the total
                            // minus that count: with 3 furniture and 2 found, depth is 1. Pieces
                            // with more of their kind in front of them therefore sort lower.
                            int overlayedFigurineCount = 0;
                            var overlayedCheckFigurines = new int[figurineCounts[figurineType - 1]];

                            for (int k = decisionIndexX; k < Constants.MathWidthCount; k++) {
                                for (int l = decisionIndexY; l < Constants.MathHeightCount; l++) {
                                    int checkState = grids[k][l].GetState();
                                    if ((checkState & figurineType) == figurineType) {
                                        int figurineCheckIndex = grids[k][l].GetFigurineIndex(figurineType);
                                        overlayedCheckFigurines[figurineCheckIndex] = 1;
                                    }
                                }
                            }
                            for(int k = 0; k < overlayedCheckFigurines.Length; k++) {
                                if(overlayedCheckFigurines[k] > 0) {
                                    overlayedFigurineCount++;
                                }
                            }
                            // figurineCounts supplies the total for this type, so the depth is
                            // never negative.
                            FigurineDataLists[figurineType - 1][figurineIndex] = new FigurineData(figurineIndex, figurineCounts[figurineType - 1] - overlayedFigurineCount);
                        }
                    }
                }
            }

            var sortedFurnitureDatas = furnitureDatas.ToList();
            // Movers, and put-on items riding on others, own no cells, so their slots stay null
            // and are dropped before sorting.
            sortedFurnitureDatas.RemoveAll(s => s == null);
            sortedFurnitureDatas.Sort((a, b) => a.depth - b.depth);
            for (int i = 0; i < sortedFurnitureDatas.Count; i++) {
                // Applying SetSiblingIndex(i) in ascending depth order puts the lowest depth first
                // among the layer's children.
                furnitureList[sortedFurnitureDatas[i].index].transform.SetSiblingIndex(i);
            }

            var sortedCarpetDatas = carpetDatas.ToList();
            // Carpet slots are filled from the cells written at the top of this method, and no
            // null filter is applied here.
            sortedCarpetDatas.Sort((a, b) => a.depth - b.depth);
            for (int i = 0; i < sortedCarpetDatas.Count; i++) {
                carpetList[sortedCarpetDatas[i].index].transform.SetSiblingIndex(i);
            }

            // キャラクター追加
            GameObject figurineObj = new GameObject("characterObjMain");
            mainCharacter = figurineObj.AddComponent<WorshipCharacterMain>();
            RectTransform rct4 = figurineObj.AddComponent<RectTransform>();
            mainCharacter.transform.SetParent(this.baseFurnitureGrid.transform, false);
            // The main character gets the same shared grids and view lists as the movers, with
            // itself as the last argument.
            mainCharacter.Setup(grids, furnitureList, moveCharList, this.mainCharacter);
            mainCharacter.SetAnimation(this.room.eightCrowId);
            // Pressing the character starts a pinch drag and releasing it ends one;
            // PinchEndDecision is also reachable from the pinch overlay set up in Awake.
            mainCharacter.onPointerDownEvent += PinchStartDecision;
            mainCharacter.onPointerUpEvent += PinchEndDecision;

            // Highlight tiles are rebuilt on each Initialized; CreateBaseMath destroys the
            // previous set first.
            CreateBaseMath();

            this.gridImage.color = Color.clear;
            listItemId = null;

            // Put-all is offered only when the room has anything to remove.
            if(this.carpets.Count == 0 && this.furnitures.Count == 0 && this.moveCharList.Count == 0) {
                this.putAllButton.interactable = false;
            } else {
                this.putAllButton.interactable = true;
            }
        }

        /// <summary>
        /// Spawns one animated view per movable model under baseFurnitureGrid, named characterObj1,
        /// characterObj2 and so on. SetAnimation receives the mover's moveCharList position i and
        /// its room slot. This method writes no cells for them.
        /// </summary>
        private void SetMoveFurniture(List<MoveFigurineData> putFurniture) {
            if (putFurniture == null) {
                return;
            }

            for(int i = 0; i < putFurniture.Count; i++) {
                GameObject figurineObj = new GameObject("characterObj" + (i + 1).ToString());
                WorshipCharacterFuniture worshipFigurine = figurineObj.AddComponent<WorshipCharacterFuniture>();
                RectTransform rct4 = figurineObj.AddComponent<RectTransform>();

                worshipFigurine.transform.SetParent(this.baseFurnitureGrid.transform, false);
                worshipFigurine.SetGrid(putFurniture[i].figurine.gridX, putFurniture[i].figurine.gridY);
                worshipFigurine.SetAnimation(putFurniture[i].figurine, i, putFurniture[i].index);

                worshipFigurine.Setup(grids, furnitureList, moveCharList, this.mainCharacter);

                worshipFigurine.SetMaterial(Instantiate(material));

                // A press on a mover is routed to OnClickMoveFuniture with that mover.
                worshipFigurine.onPointerDownEvent += OnClickMoveFuniture;

                this.moveCharList.Add(worshipFigurine);
            }
        }

        /// <summary>
        /// For each held-back put-on item: if SetPutFurniture finds other furniture under its
        /// anchor, the item rides on that piece and writes no cells. Otherwise it stands on the
        /// floor like ordinary furniture, writing its footprint under its own index and joining
        /// baseFurnitureGrid.
        /// </summary>
        private void CheckPutFurniture(List<WorshipFurniture> putFurniture) {

            if (putFurniture == null) {
                return;
            }

            for (int i = 0; i < putFurniture.Count; i++) {
                bool isPutFurniture = false;
                var putFurnitureData = putFurniture[i].GetFigurine();
                int width = putFurnitureData.gridWidth;
                int depth = putFurnitureData.gridDepth;
                if (putFurnitureData.reversed == WorshipFigurine.Constants.Reversed) {
                    width = putFurnitureData.gridDepth;
                    depth = putFurnitureData.gridWidth;
                }

                isPutFurniture = SetPutFurniture(putFurniture[i], putFurnitureData);

                if (!isPutFurniture) {
                    for (int j = putFurnitureData.gridX; j > putFurnitureData.gridX - width; j--) {
                        for (int k = putFurnitureData.gridY; k > putFurnitureData.gridY - depth; k--) {
                            grids[j][k].SetFurniture(putFurnitureData, putFurniture[i].GetIndex());
                        }
                    }
                    putFurniture[i].transform.SetParent(baseFurnitureGrid.transform, false);
                }
            }
        }

        /// <summary>
        /// Looks only at the anchor cell (gridX, gridY). Attaching succeeds when that cell holds
        /// furniture whose view is not the item itself, and that base view receives the item
        /// through SetPutFuniture. Returns false for a null view or an anchor without furniture.
        /// </summary>
        private bool SetPutFurniture(WorshipFurniture putFurniture, Quavibex.Models.Figurine putFurnitureData) {

            bool isPutFurniture = false;
            if (putFurniture == null) {
                return false;
            }

            WorshipGridData grid = grids[putFurnitureData.gridX][putFurnitureData.gridY];
            int state = grid.GetState();
            if ((state & WorshipFigurine.Constants.FigurineTypeFurniture) == WorshipFigurine.Constants.FigurineTypeFurniture) {
                int index = grid.GetFurnitureIndex();
                if (this.furnitureList[index] as WorshipFurniture != putFurniture && this.furnitureList.Count > index) {
                    (this.furnitureList[index] as WorshipFurniture).SetPutFuniture(putFurniture);
                    isPutFurniture = true;
                }
            }

            return isPutFurniture;
        }

        private void Update () {

        }

        /// <summary>
        /// Lays out one highlight tile per cell in diamond order: x grows with i - j and y falls
        /// with i + j. For cell (2,1): x = 36 + 36 * 1 = 72 and y = 189 - 19 * 3 = 132. Tiles start
        /// hidden.
        /// </summary>
        private void CreateBaseMath () {
            if (baseMaths != null) {
                for (int i = 0; i < baseMaths.Length; i++) {
                    for (int j = 0; j < baseMaths[i].Length; j++) {
                        Destroy(baseMaths[i][j].gameObject);
                    }
                }
            }
            baseMaths = new WorshipBaseMath[Constants.MathWidthCount][];
            for (int i = 0; i < baseMaths.Length; i++) {
                baseMaths[i] = new WorshipBaseMath[Constants.MathHeightCount];
                for (int j = 0; j < baseMaths[i].Length; j++) {
                    WorshipBaseMath baseMath = Instantiate(baseMathPrefab);
                    baseMath.transform.SetParent(baseMathGrid.transform, false);

                    float x = Constants.OffSetX + Constants.MathWidth / 2 * (i - j);
                    float y = Constants.OffSetY + Constants.MathHeight / 2 * -( i + j );

                    baseMath.gameObject.transform.localPosition = new Vector3( x, y, 0 );
                    baseMath.gameObject.SetActive(false);

                    baseMaths[i][j] = baseMath;
                }
            }
        }

        /// <summary>
        /// A call with the current state returns before anything happens, so the operation bar and
        /// buttons change only on a real change. The operation bar gets the room type with every
        /// change.
        /// </summary>
        private void ChangeWindowState(int state) {
            if (this.windowState == state) {
                return;
            }

            this.windowState = state;
            operation.ChangeState(this.windowState, roomType);

            switch (state) {
            case Constants.WindowStateNormal:
                NoShowBaseMath();
                this.gridImage.color = Color.clear;
                // A pick may have disabled put-all, so it is worked out again from what remains.
                CheckUseAllReceiptButton();
                listButton.interactable = true;
                break;
            case Constants.WindowStateSelect:
                // Both picked states lock the list and put-all buttons until the pick ends in
                // Normal.
                listButton.interactable = false;
                putAllButton.interactable = false;
                break;
            case Constants.WindowStateMove:
                // Both dragging states show gridImage in white; Normal sets it back to clear.
                this.gridImage.color = Color.white;
                break;
            case Constants.WindowStatePinch:
                break;
            case Constants.WindowStateSelectMove:
                listButton.interactable = false;
                putAllButton.interactable = false;
                break;
            case Constants.WindowStateMoveMove:
                this.gridImage.color = Color.white;
                break;
            default:
                break;
            }
        }

        /// <summary>
        /// Checks the dragged position of selectFigurine and paints its footprint tiles through
        /// SetColorChange(flag). The piece may not go below index 0 in x or y, or overlap another
        /// piece of its type. The exception is a put-on item resting wholly on one ordinary
        /// furniture piece that carries nothing else, or only this item.
        /// </summary>
        private void CheckSetFigurine() {
            NoShowBaseMath();
            var figurine = this.selectFigurine.GetFigurine();
            // GetSelectFigurine is the dragged position; it falls back to the committed data when
            // there is none. A cell where CheckSelectData(figurine, type) is true is never treated
            // as a clash.
            var selectFigurine = this.selectFigurine.GetSelectFigurine();
            if (selectFigurine == null) {
                selectFigurine = figurine;
            }
            int type = this.selectFigurine.GetFigurineType();

            bool flag = true;

            WorshipFurniture furniture = null;
            int furnitureCount = 0;
            List<WorshipBaseMath> checkMath = new List<WorshipBaseMath>();
            int width = selectFigurine.gridWidth;
            int depth = selectFigurine.gridDepth;
            if (selectFigurine.reversed == WorshipFigurine.Constants.Reversed) {
                width = selectFigurine.gridDepth;
                depth = selectFigurine.gridWidth;
            }
            for (int i = 0; i < width; i++) {
                // Only the lower bound is tested. A negative x stops the whole scan and marks the
                // spot invalid.
                if (selectFigurine.gridX - i < 0) {
                    flag = false;
                    break;
                }
                for (int j = 0; j < depth; j++) {
                    // A negative y only ends this column; the other columns still add their tiles.
                    if (selectFigurine.gridY - j < 0) {
                        flag = false;
                        break;
                    }
                    checkMath.Add(baseMaths[selectFigurine.gridX - i][selectFigurine.gridY - j]);

                    var state = grids[selectFigurine.gridX - i][selectFigurine.gridY - j].GetState();
                    if (!grids[selectFigurine.gridX - i][selectFigurine.gridY - j].CheckSelectData(figurine, type) &&
                        (state & type) == type) {
                        // A clash is allowed only for a put-on item over ordinary furniture, and
                        // those cells are counted so partial overhangs can be caught below.
                        if (selectFigurine.type == WorshipFigurine.Constants.FurnitureTypePutFunriture) {
                            var chackData = grids[selectFigurine.gridX - i][selectFigurine.gridY - j].GetFurniture();
                            if (chackData.type == WorshipFigurine.Constants.FurnitureTypeFurniture) {
                                furnitureCount++;
                                int index = grids[selectFigurine.gridX - i][selectFigurine.gridY - j].GetFurnitureIndex();
                                if (this.furnitureList.Count > index) {
                                    // All clashing cells must belong to one piece; a second piece
                                    // clears furniture and fails the check.
                                    if (furniture == null) {
                                        furniture = this.furnitureList[index] as WorshipFurniture;
                                    } else if (furniture != (this.furnitureList[index] as WorshipFurniture)){
                                        furniture = null;
                                        flag = false;
                                    }

                                    // A base that already carries an item refuses, unless it is
                                    // the base this item was lifted from.
                                    if (furniture != null && furniture.CheckOnPutFuniture() && furniture != this.parentSelectFigurine) {
                                        flag = false;
                                    }
                                } else {
                                    flag = false;
                                }
                            } else {
                                flag = false;
                            }
                        } else {
                            flag = false;
                        }
                    }
                }
            }

            // A put-on item must rest fully on its base. A 2 by 2 item with only 3 of its 4 cells
            // over a table fails, since 3 < 4.
            if( flag == true && furniture != null && furnitureCount < (width * depth)) {
                flag = false;
                furniture = null;
            }

            // Only the footprint tiles are shown; NoShowBaseMath at the top hid the rest.
            for (int i = 0; i < checkMath.Count; i++) {
                checkMath[i].gameObject.SetActive(true);
                checkMath[i].SetColorChange(flag);
            }

            if (flag) {
                // The dragged view's state mirrors the verdict, and the operation bar below
                // receives the same flag.
                this.selectFigurine.SetState(WorshipFigurine.Constants.WindowStateVisible);
            } else {
                this.selectFigurine.SetState(WorshipFigurine.Constants.WindowStateInVisible);
            }

            operation.ChangeSetFigurine(flag);
        }

        /// <summary>
        /// Lighter check for movers: only negative coordinates fail, overlaps are not tested, and
        /// the tiles are always painted with SetColorChange(true), even when flag ends up false.
        /// </summary>
        private void CheckSetMoveFigurine() {
            NoShowBaseMath();
            bool flag = true;

            List<WorshipBaseMath> checkMath = new List<WorshipBaseMath>();
            var selectFigurine = selectMoveFuniture.GetSelectFigurine();
            var width = selectFigurine.gridWidth;
            var depth = selectFigurine.gridDepth;
            if (selectFigurine.reversed == WorshipFigurine.Constants.Reversed) {
                width = selectFigurine.gridDepth;
                depth = selectFigurine.gridWidth;
            }
            for (int i = 0; i < width; i++) {
                if (selectFigurine.gridX - i < 0) {
                    flag = false;
                    break;
                }
                for (int j = 0; j < depth; j++) {
                    if (selectFigurine.gridY - j < 0) {
                        flag = false;
                        break;
                    }
                    checkMath.Add(baseMaths[selectFigurine.gridX - i][selectFigurine.gridY - j]);
                }
            }

            for (int i = 0; i < checkMath.Count; i++) {
                checkMath[i].gameObject.SetActive( true );
                checkMath[i].SetColorChange(true);
            }

            operation.ChangeSetFigurine(flag);
        }

        /// <summary>
        /// Commits selectFigurine after the server confirmed it, then clears the pick. Old cells
        /// (GetFigurine) are cleared before the new ones (GetSelectFigurine) are written. In the
        /// reverse order, cells shared by the old and new footprints would be wiped.
        /// </summary>
        private void SettingFigurine() {
            SingletonComponent<SoundService>.Instance.PlaySe("_10050001", SoundService.AudioSourceChannel.COMMON);
            ChangeWindowState(Constants.WindowStateNormal);

            var figurine = this.selectFigurine.GetSelectFigurine();
            var type = this.selectFigurine.GetFigurineType();

            bool isSet = false;
            bool isMove = false;

            if (type == WorshipFigurine.Constants.FigurineTypeCarpet) {
                removeFigurine();
                this.SettingSelectDepth();
                this.selectFigurine.SettingFigurine();
            } else {
                // An item lifted off a base is detached first. It owned no floor cells, and isMove
                // records that so they are not cleared below.
                if (parentSelectFigurine != null) {
                    (parentSelectFigurine as WorshipFurniture).RemoveOnPutFuniture();
                    parentSelectFigurine = null;
                    isMove = true;
                }
                // A put-on item dropped onto other furniture rides on it instead of writing cells.
                if (figurine != null && figurine.type == WorshipFigurine.Constants.FurnitureTypePutFunriture) {
                    isSet = this.SetPutFurniture(this.selectFigurine as WorshipFurniture, figurine);
                }

                if (!isSet) {
                    // The put flag means the item was riding on a base before, so there are no old
                    // floor cells to clear.
                    if ((this.selectFigurine as WorshipFurniture).GetPutFunitureFlag()) {
                        (this.selectFigurine as WorshipFurniture).SetPutFunitureFlag(false);
                        this.SettingSelectDepth();
                        this.selectFigurine.SettingFigurine();
                    } else {
                        removeFigurine();
                        this.SettingSelectDepth();
                        this.selectFigurine.SettingFigurine();
                    }
                } else {
                    // Now attached: old floor cells are cleared only if the item stood on the
                    // floor before.
                    if (!isMove) { 
                        removeFigurine();
                    }
                    (this.selectFigurine as WorshipFurniture).SettingPutFigurine();
                }
            }

            selectFigurine = null;
        }

        /// <summary>
        /// Commits a mover: plays the sound, returns to Normal, then lets the view apply its new
        /// position. No cells are written here.
        /// </summary>
        private void SettingMoveFigurine() {
            SingletonComponent<SoundService>.Instance.PlaySe("_10050001", SoundService.AudioSourceChannel.COMMON);
            ChangeWindowState(Constants.WindowStateNormal);
            this.selectMoveFuniture.SettingFigurine();
            selectMoveFuniture = null;
        }

        /// <summary>
        /// Updates draw order for the current pick at its dragged position.
        /// </summary>
        private void SettingSelectDepth() {
            var selectFigurine = this.selectFigurine.GetSelectFigurine();
            SettingSelectDepth(this.selectFigurine, selectFigurine);
        }

        /// <summary>
        /// Writes checkData's footprint, then moves the view just above the highest sibling index
        /// found behind it. Behind means another piece of the same type on any cell with x ≤ gridX
        /// and y ≤ gridY. Movers and the main character count when both their coordinates are
        /// strictly smaller.
        /// </summary>
        private void SettingSelectDepth(WorshipFigurine checkFigurine, Quavibex.Models.Figurine checkData) {

            if (checkFigurine == null || checkData == null) {
                return;
            }

            int i, j;
            int depthIndex = 0;
            int checkType = checkFigurine.GetFigurineType();
            var data = checkData;


            List<WorshipFigurine> checkFigurines = null;

            SettingFigurineData(checkFigurine, checkData);

            if (checkType == WorshipFigurine.Constants.FigurineTypeCarpet) {
                checkFigurines = this.carpetList;
            } else {
                checkFigurines = this.furnitureList;
            }

            // -1 means nothing behind was found, which sends the view to index 0.
            var checkDepth = -1;

            for (i = 0; i <= data.gridX; i++) {
                depthIndex = 0;
                for (; depthIndex <= data.gridY; depthIndex++) {
                    var state = grids[i][depthIndex].GetState();
                    if ((state & checkType) == checkType) {
                        var index = grids[i][depthIndex].GetFigurineIndex(checkType);
                        if (checkFigurine != checkFigurines[index] && checkFigurines[index] != null) {
                            var depth = checkFigurines[index].transform.GetSiblingIndex();
                            checkDepth = (checkDepth < depth ? depth : checkDepth);
                        }
                    }
                }
            }
            foreach(var funiture in moveCharList) {
                if(funiture != null && data.gridX > funiture.GetGridX() && data.gridY > funiture.GetGridY()) {
                    var depth = funiture.transform.GetSiblingIndex();
                    checkDepth = (checkDepth < depth ? depth : checkDepth);

                }
            }

            if(data.gridX > this.mainCharacter.GetGridX() && data.gridY > this.mainCharacter.GetGridY()) {
                var depth = this.mainCharacter.transform.GetSiblingIndex();
                checkDepth = (checkDepth < depth ? depth : checkDepth);
            }
            
            // SetSiblingIndex removes the view before inserting it. Moving down from 5 to sit
            // after sibling 2 needs index 3. Moving up from 1 to sit after sibling 4 lands at 4,
            // because the siblings in between shift down.
            if (checkDepth <= -1) {
                checkDepth = 0;
            } else if (checkDepth < checkFigurine.transform.GetSiblingIndex()) {
                checkDepth++;
            }

            checkFigurine.transform.SetSiblingIndex(checkDepth);
        }

        /// <summary>
        /// Marks checkData's footprint in grids under the view's own index, as carpet or furniture
        /// by the view's type. It does not clear any earlier cells; removeFigurine does that.
        /// </summary>
        private void SettingFigurineData(WorshipFigurine checkFigurine, Quavibex.Models.Figurine checkData) {

            if (checkFigurine == null || checkData == null) {
                return;
            }

            int i, j;
            int depthIndex = 0;
            int checkType = checkFigurine.GetFigurineType();
            var data = checkData;
            var index = checkFigurine.GetIndex();

            var width = data.gridWidth;
            var depth = data.gridDepth;
            if (data.reversed == WorshipFigurine.Constants.Reversed) {
                width = data.gridDepth;
                depth = data.gridWidth;
            }

            if (checkType == WorshipFigurine.Constants.FigurineTypeCarpet) {
                for (i = data.gridX; i > data.gridX - width; i--) {
                    depthIndex = data.gridY;
                    for (; depthIndex > data.gridY - depth; depthIndex--) {
                        grids[i][depthIndex].SetCarpet(data, index);
                    }
                }

            } else {
                for (i = data.gridX; i > data.gridX - width; i--) {
                    depthIndex = data.gridY;
                    for (; depthIndex > data.gridY - depth; depthIndex--) {
                        grids[i][depthIndex].SetFurniture(data, index);
                    }
                }
            }
        }


        /// <summary>
        /// Clears selectFigurine's committed footprint, taken from GetFigurine rather than the drag
        /// copy, from grids by type. A negative committed gridX means there is nothing to clear.
        /// </summary>
        private void removeFigurine() {
            int i, j;
            int depthIndex = 0;
            int checkType = selectFigurine.GetFigurineType();
            var data = this.selectFigurine.GetFigurine();

            if((int)data.gridX < 0) {
                return;
            }

            var width = data.gridWidth;
            var depth = data.gridDepth;
            if (data.reversed == WorshipFigurine.Constants.Reversed) {
                width = data.gridDepth;
                depth = data.gridWidth;
            }

            if (checkType == WorshipFigurine.Constants.FigurineTypeCarpet) {
                for (i = data.gridX; i > data.gridX - width; i--) {
                    depthIndex = data.gridY;
                    for (; depthIndex > data.gridY - depth; depthIndex--) {
                        grids[i][depthIndex].RemoveCarpet();
                    }
                }

            } else {
                for (i = data.gridX; i > data.gridX - width; i--) {
                    depthIndex = data.gridY;
                    for (; depthIndex > data.gridY - depth; depthIndex--) {
                        grids[i][depthIndex].RemoveFurniture();
                    }
                }
            }

        }

        /// <summary>
        /// Tap handler for Normal and Select. A hit moves the highlight to the new piece. A miss
        /// drops the pick and returns to Normal; re-tapping the current pick counts as a miss,
        /// since GetSelectFigurine then returns null.
        /// </summary>
        private void SelectFigurine(Vector2 vec2) {
            WorshipFigurine selectFigurine = GetSelectFigurine(vec2);

            if (selectFigurine == null) {
                if (this.selectFigurine != null) {
                    this.selectFigurine.SetState(WorshipFigurine.Constants.WindowStateNormal);
                }
                this.selectFigurine = null;
                parentSelectFigurine = null;
                ChangeWindowState(Constants.WindowStateNormal);
            } else {
                if (this.selectFigurine != null) {
                    this.selectFigurine.SetState(WorshipFigurine.Constants.WindowStateNormal);
                }
                this.selectFigurine = selectFigurine;
                ChangeWindowState(Constants.WindowStateSelect);
                this.selectFigurine.SetState(WorshipFigurine.Constants.WindowStateSelect);
            }
        }

        /// <summary>
        /// Maps a tapped cell to the piece drawn there. Cells with equal x - y share one screen
        /// column, because CreateBaseMath places x by i - j. The scan walks that diagonal from its
        /// front end backwards and takes the first furniture tall enough to reach the tap: a piece
        /// at (5,5) with gridHeight 2 catches a tap on (3,3), since 5 - 2 ≤ 3. Failing that, a
        /// carpet under the tap is chosen.
        /// </summary>
        private WorshipFigurine GetSelectFigurine(Vector2 vec2) {

            Vector2 saveVec2 = vec2;

            int decision = (int)vec2.x - (int)vec2.y;
            int addMathX = (int)vec2.x;
            int addMathY = (int)vec2.y;
            int decisionX = Constants.MathWidthCount - 1;
            int decisionY = Constants.MathHeightCount - 1;
            int roomSizeOffset = -2;

            // Off-grid taps start the diagonal at its entry cell: (5,-1) has decision 6 and starts
            // at (6,0); (-2,1) has decision -3 and starts at (0,3).
            if (vec2.x < 0 || vec2.y < 0) {
                addMathX = 0;
                addMathY = 0;
                if (decision > 0) {
                    addMathX = decision;
                } else if (decision < 0) {
                    addMathY = -decision;
                }
            }

            // -2 is (MathWidthCount - 1) - (MathHeightCount - 1). When x - y is below it, the
            // diagonal leaves through y = 13 first, so the x end is pulled in. A tap on (2,5)
            // gives decision -3 and decisionX 10, and the scan starts at (10,13).
            int roomincline = roomSizeOffset - decision;
            if (roomincline < 0) {
                decisionY = decisionY + roomincline;
            } else if (roomincline > 0) {
                decisionX = decisionX - roomincline;
            }

            // Number of steps from the entry cell to the far end, measured along x.
            var count = decisionX - addMathX;

            WorshipGridData data = null;
            Quavibex.Models.Figurine furnitureData = null;
            bool flag = false;

            for (int i = count; i >= 0; i--) {
                data = grids[addMathX + i][addMathY + i];
                if ((data.GetState() & WorshipFigurine.Constants.FigurineTypeFurniture) == WorshipFigurine.Constants.FigurineTypeFurniture) {
                    furnitureData = data.GetFurniture();
                    if ((addMathX + i - furnitureData.gridHeight) <= saveVec2.x) {
                        flag = true;
                        break;
                    }
                }
            }

            // Reset on every lookup so a base from an earlier pick is not kept.
            this.parentSelectFigurine = null;

            WorshipFigurine figurine = null;
            if (flag) {
                var index = data.GetFurnitureIndex();
                figurine = this.furnitureList[index];
                // A base carrying an item yields the item on top, and the base is remembered.
                if ((figurine as WorshipFurniture).CheckOnPutFuniture()) {
                    this.parentSelectFigurine = furnitureList[index];
                    figurine = (figurine as WorshipFurniture).GetOnPutFuniture();
                }
                // Re-tapping the current pick returns null, which SelectFigurine treats as a
                // deselect.
                if (this.selectFigurine == figurine) {
                    figurine = null;
                }
            } else {
                // Only carpets are looked up at the tapped cell itself, and that needs an on-grid
                // tap.
                if (vec2.x < 0 || vec2.y < 0) {
                    return null;
                }

                int state = grids[(int)vec2.x][(int)vec2.y].GetState();
                if (state == 0) {
                    return null;
                }

                if ((state & WorshipFigurine.Constants.FigurineTypeCarpet) == WorshipFigurine.Constants.FigurineTypeCarpet) {
                    var index = grids[(int)vec2.x][(int)vec2.y].GetCarpetIndex();
                    figurine = carpetList[index];
                    if (this.selectFigurine == figurine) {
                        figurine = null;
                    }
                }
            }

            return figurine;
        }

        /// <summary>
        /// Hides every highlight tile; CreateBaseMath must have run first.
        /// </summary>
        private void NoShowBaseMath () {
            for (int i = 0; i < baseMaths.Length; i++) {
                for (int j = 0; j < baseMaths[i].Length; j++) {
                    baseMaths[i][j].gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Put-all is enabled when any carpet, furniture or mover view is still non-null.
        /// </summary>
        private void CheckUseAllReceiptButton() {
            var flag = false;
            for (int i = 0; i < carpetList.Count; i++) {
                if (carpetList[i] != null) {
                    flag = true;
                    break;
                }
            }
            if (!flag) {
                for (int i = 0; i < furnitureList.Count; i++) {
                    if (furnitureList[i] != null) {
                        flag = true;
                        break;
                    }
                }
            }

            if (!flag) {
                for (int i = 0; i < this.moveCharList.Count; i++) {
                    if (this.moveCharList[i] != null) {
                        flag = true;
                        break;
                    }
                }
            }

            putAllButton.interactable = flag;
        }

        /// <summary>
        /// Clears every cell and destroys every view except the main character, starts empty lists
        /// and returns to Normal. The room lists are left alone; AllReceipt replaces them and
        /// UpdateGrid rebuilds from a new room.
        /// </summary>
        private void ResetParam() {
            for (int i = 0; i < this.grids.Length; i++) {
                for (int j = 0; j < this.grids[i].Length; j++) {
                    this.grids[i][j].ResetGrid();
                }
            }

            foreach (var carpet in this.carpetList) {
                if (carpet == null) {
                    continue;
                }
                Destroy(carpet.gameObject);
            }

            foreach (var funiture in this.furnitureList) {
                if (funiture == null) {
                    continue;
                }
                Destroy(funiture.gameObject);
            }

            foreach (var funiture in this.moveCharList) {
                if (funiture == null) {
                    continue;
                }
                Destroy(funiture.gameObject);
            }

            this.carpetList = new List<WorshipFigurine>();
            this.furnitureList = new List<WorshipFigurine>();
            this.moveCharList = new List<WorshipCharacterFuniture>();

            // Put-all stays off: ChangeWindowState either returns early or its Normal branch finds
            // the new lists empty.
            putAllButton.interactable = false;

            this.selectMoveFuniture = null;

            ChangeWindowState(Constants.WindowStateNormal);
            NoShowBaseMath();
        }

        /// <summary>
        /// Local side of remove-all after the server confirmed it: wipe views and cells, then give
        /// the room fresh empty lists.
        /// </summary>
        private void AllReceipt () {
            SingletonComponent<SoundService>.Instance.PlaySe("_10060001", SoundService.AudioSourceChannel.COMMON);

            ResetParam();

            this.room.carpets = new List<Quavibex.Models.Figurine>();
            this.room.furnitures = new List<Quavibex.Models.Figurine>();
        }

        /// <summary>
        /// Local side of removing the picked piece. Slots are set to null instead of being removed,
        /// so indices held by other views stay valid; GetRoomData drops the nulls.
        /// </summary>
        private void Receipt() {
            SingletonComponent<SoundService>.Instance.PlaySe("_10060001", SoundService.AudioSourceChannel.COMMON);
            if (this.selectMoveFuniture != null) {
                int index = this.selectMoveFuniture.GetIndex();
                int mainIndex = this.selectMoveFuniture.GetMainIndex();
                // The mover's list position and its room slot are separate indices, and both are
                // nulled.
                this.moveCharList[index] = null;
                Destroy(this.selectMoveFuniture.gameObject);
                this.selectMoveFuniture = null;
                ChangeWindowState(Constants.WindowStateNormal);
                this.room.furnitures[mainIndex] = null;
            } else {
                int index = this.selectFigurine.GetIndex();
                int type = this.selectFigurine.GetFigurineType();
                if (type == WorshipFigurine.Constants.FigurineTypeFurniture) {
                    // An item riding on a base owns no cells, so only its flag is cleared.
                    if ((this.selectFigurine as WorshipFurniture).GetPutFunitureFlag()) {
                        (this.selectFigurine as WorshipFurniture).SetPutFunitureFlag(false);
                    } else {
                        removeFigurine();
                    }
                    furnitureList[index] = null;
                    room.furnitures[index] = null;
                } else {
                    removeFigurine();
                    carpetList[index] = null;
                    room.carpets[index] = null;
                }
                Destroy(selectFigurine.gameObject);
                selectFigurine = null;
                ChangeWindowState(Constants.WindowStateNormal);
            }
            CheckUseAllReceiptButton();
        }

        /// <summary>
        /// Cancels placing a new list item. It destroys the view, clears the pick and listItemId,
        /// and reopens the list so another item can be chosen. The placeholder entries that
        /// OnCloseListView appended stay in the lists.
        /// </summary>
        private void SelectListStop() {
            if (this.selectMoveFuniture != null) {
                Destroy(this.selectMoveFuniture.gameObject);
            } else {
                removeFigurine();
                Destroy(selectFigurine.gameObject);
            }

            selectFigurine = null;
            selectMoveFuniture = null;
            listItemId = null;

            WorshipListView.Context context = new WorshipListView.Context();
            context.grids = grids;
            context.onCloseEvent = OnCloseListView;
            SingletonComponent<ViewService>.Instance.AddModalView(context);
        }

        /// <summary>
        /// Starts placing the item chosen in the list view. It builds a view under baseSelectGrid
        /// at cell (6,7), the middle of the 12 by 14 grid, enters a dragging state and runs the
        /// placement check. Each branch appends placeholders, so the new index equals the list's
        /// Count before the add and the room list holds a null slot for OnRpcSetMoveObject to fill.
        /// </summary>
        private void OnCloseListView(Quavibex.Models.Figurine selectFigurine, int objectType, string listItemId) {
             
            this.listItemId = listItemId;

            // Movable models are recognised by type before objectType is checked. The mover's room
            // slot is furnitureList.Count, reserved by the null added below.
            if (selectFigurine.type == WorshipFigurine.Constants.FurnitureTypeMove) {
                GameObject figurineObj = new GameObject("characterObj" + (this.moveCharList.Count + 1).ToString());
                RectTransform rct4 = figurineObj.AddComponent<RectTransform>();

                this.selectMoveFuniture = figurineObj.AddComponent<WorshipCharacterFuniture>();
                this.selectMoveFuniture.transform.SetParent(this.baseSelectGrid.transform, false);
                this.selectMoveFuniture.Setup(grids, furnitureList, moveCharList, this.mainCharacter);
                this.selectMoveFuniture.SetAnimation(selectFigurine, this.moveCharList.Count, this.furnitureList.Count);

                this.selectMoveFuniture.SetMaterial(Instantiate(this.material));

                this.selectMoveFuniture.ChangeSelect(true);
                this.selectMoveFuniture.SetState(WorshipFigurine.Constants.WindowStateVisible);
                this.selectMoveFuniture.MoveSelectFigurine(new Vector2(6, 7));

                this.selectMoveFuniture.onPointerDownEvent += OnClickMoveFuniture;
                this.moveCharList.Add(this.selectMoveFuniture);

                ChangeWindowState(Constants.WindowStateMoveMove);

                CheckSetMoveFigurine();

                // Keeps furnitureList and room.furnitures aligned with the slot handed to
                // SetAnimation.
                furnitureList.Add(null);
                this.room.furnitures.Add(null);

            } else if (objectType == Models.Ornament.Constants.objectTypeFigurine) {
                GameObject funitureObj = new GameObject("furnitureObj");

                WorshipFurniture worshipFunirture = funitureObj.AddComponent<WorshipFurniture>();

                RectTransform rct = funitureObj.AddComponent<RectTransform>();
                rct.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Bottom, 0, 0);
                worshipFunirture.transform.SetParent(this.baseSelectGrid.transform, false);
                // furnitureList.Count is the slot this view takes with the Add below.
                worshipFunirture.Setup(selectFigurine, furnitureList.Count, Instantiate(material));
                worshipFunirture.ChangeSelect(true);
                worshipFunirture.MoveSelectFigurine(new Vector2(6, 7));

                this.selectFigurine = (worshipFunirture as WorshipFigurine);
                furnitureList.Add(this.selectFigurine);

                ChangeWindowState(Constants.WindowStateMove);
                CheckSetFigurine();
                this.room.furnitures.Add(null);
            } else if (objectType == Models.Ornament.Constants.ObjectTypeCarpet) {
                GameObject carpetObj = new GameObject("carpetObj");
                WorshipCarpet worshipCarpet = carpetObj.AddComponent<WorshipCarpet>();
                RectTransform rct = carpetObj.AddComponent<RectTransform>();
                rct.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Bottom, 0, 0);
                worshipCarpet.transform.SetParent(this.baseSelectGrid.transform, false);
                // carpetList.Count is the slot this view takes with the Add below.
                worshipCarpet.Setup(selectFigurine, carpetList.Count, Instantiate(material));
                worshipCarpet.ChangeSelect(true);
                worshipCarpet.MoveSelectFigurine(new Vector2(6, 7));

                this.selectFigurine = worshipCarpet;
                carpetList.Add(worshipCarpet);

                ChangeWindowState(Constants.WindowStateMove);
                CheckSetFigurine();
                this.room.carpets.Add(null);

            }
            // Both buttons stay locked until the placement is confirmed or cancelled.
            listButton.interactable = false;
            this.putAllButton.interactable = false;
        }

        /// <summary>
        /// Confirmed remove-all: asks the server, then clears locally in the reply.
        /// </summary>
        private void OnCloseAllReceiptView() {
            RpcService callService = SingletonComponent<RpcService>.Instance;
            callService.Call(Quavibex.Commands.Palace.UnsetAllObject(this.room.roomNumber),
                (JsonObject result) => {
                    this.OnRpcUnsetAllObject();
                }
            );
        }

        /// <summary>
        /// Confirmed single removal: the server call takes the picked piece's figurineId, checking
        /// the mover first; Receipt runs in the reply.
        /// </summary>
        private void OnCloseReceiptView() {
            RpcService callService = SingletonComponent<RpcService>.Instance;
            string state;
            if (this.selectMoveFuniture != null) {
                state = this.selectMoveFuniture.GetFigurine().figurineId;
            } else {
                state = this.selectFigurine.GetFigurine().figurineId;
            }
            callService.Call(Quavibex.Commands.Palace.UnsetObject(state),
                (JsonObject result) => {
                    this.OnRpcUnsetObject();
                }
            );
        }

        /// <summary>
        /// Compacts the null slots left by removals and cancelled placements out of the room lists
        /// in place, stepping i back after each RemoveAt: [A, null, null, B] becomes [A, B].
        /// Entries after a removed slot shift down.
        /// </summary>
        public Quavibex.Models.Room GetRoomData() {
            for(int i = 0; i < this.room.furnitures.Count; i++ ) {
                if(this.room.furnitures[i] == null) {
                    this.room.furnitures.RemoveAt(i);
                    i--;
                }
            }

            for (int i = 0; i < this.room.carpets.Count; i++) {
                if (this.room.carpets[i] == null) {
                    this.room.carpets.RemoveAt(i);
                    i--;
                }
            }


            return this.room;
        }

        /// <summary>
        /// A picked mover takes every operation button.
        /// </summary>
        private void OnClickOperationButton(int state) {
            if(this.selectMoveFuniture != null) {
                OnClickOperationButtonMove(state);
            } else {
                OnClickOperationButtonNormal(state);
            }
        }

        /// <summary>
        /// Button codes reuse the window-state constants. Select lifts the pick to baseSelectGrid
        /// and starts dragging, Move opens the removal dialog, SelectMove rotates and rechecks,
        /// Pinch sends the placement, MoveMove cancels the drag and TypeDetail opens the detail
        /// view.
        /// </summary>
        private void OnClickOperationButtonNormal(int state) {
            switch (state) {
            case Constants.WindowStateSelect:
                if (this.parentSelectFigurine != null) {
                    // An item taken off a base gets SetPosition before it is lifted.
                    this.selectFigurine.SetPosition();
                }
                selectFigurine.ChangeSelect(true);
                selectFigurine.transform.SetParent(baseSelectGrid.transform, false);
                CheckSetFigurine();
                ChangeWindowState(Constants.WindowStateMove);
                break;
            case Constants.WindowStateMove:
                WorshipReceiptView.Context worshipReceiptContext = new WorshipReceiptView.Context();
                worshipReceiptContext.onCloseEvent = OnCloseReceiptView;
                worshipReceiptContext.figurine = selectFigurine.GetFigurine();
                SingletonComponent<ViewService>.Instance.AddModalView(worshipReceiptContext);
                break;
            case Constants.WindowStateSelectMove:
                if (selectFigurine != null) {
                    selectFigurine.ChangeRotation();
                    CheckSetFigurine();
                }
                break;
            case Constants.WindowStatePinch:
                bool reversed = false;
                if (this.selectFigurine.GetSelectFigurine().reversed == WorshipFigurine.Constants.Reversed) {
                    reversed = true;
                }

                RpcService callService = SingletonComponent<RpcService>.Instance;

                // A new list item is created with SetObject from the room number and list id; an
                // existing piece is moved by its figurineId. Both replies go to
                // OnRpcSetMoveObject.
                if (this.listItemId != null) {
                    callService.Call(
                        Quavibex.Commands.Palace.SetObject(this.room.roomNumber, this.listItemId, this.selectFigurine.GetSelectFigurine().gridX, this.selectFigurine.GetSelectFigurine().gridY, reversed),
                        (JsonObject result) => {
                            this.OnRpcSetMoveObject(result, true);
                        }
                    );
                } else {
                    callService.Call(
                        Quavibex.Commands.Palace.MoveObject(this.selectFigurine.GetSelectFigurine().figurineId, this.selectFigurine.GetSelectFigurine().gridX, this.selectFigurine.GetSelectFigurine().gridY, reversed),
                        (JsonObject result) => {
                            this.OnRpcSetMoveObject(result);
                        }
                    );
                }
                break;
            case Constants.WindowStateMoveMove:
                // Cancel for an existing piece puts it back as committed. An item lifted from a
                // base goes back onto it. Any other item returns to its layer, and its committed
                // footprint and draw order are written again.
                if (this.listItemId == null) {
                    this.selectFigurine.SetState(WorshipFigurine.Constants.WindowStateNormal);
                    var figurine = this.selectFigurine.GetFigurine();
                    if (parentSelectFigurine != null) {
                        (parentSelectFigurine as WorshipFurniture).SetPutFuniture();
                        parentSelectFigurine = null;
                        (this.selectFigurine as WorshipFurniture).ResetPutSelectFigurine();
                    } else {
                        if (this.selectFigurine.GetFigurineType() == WorshipFigurine.Constants.FigurineTypeCarpet) {
                            this.selectFigurine.transform.SetParent(this.baseCarpetGrid.transform, false);
                        } else if (this.selectFigurine.GetFigurineType() == WorshipFigurine.Constants.FigurineTypeFurniture) {
                            this.selectFigurine.transform.SetParent(this.baseFurnitureGrid.transform, false);
                        }

                        this.selectFigurine.ResetSelectFigurine();
                        SettingSelectDepth(this.selectFigurine, figurine);
                    }
                    this.selectFigurine = null;
                } else {
                    // Cancel for a new list item discards it and reopens the list.
                    SelectListStop();
                }
                ChangeWindowState(Constants.WindowStateNormal);
                break;
            case WorshipOperation.Constants.TypeDetail:
                if (selectFigurine == null) {
                    return;
                }
                WorshipDetailPopUp.Context worshipDetailContext = new WorshipDetailPopUp.Context();
                worshipDetailContext.onCloseEvent += OnClickDetailCloseButton;
                worshipDetailContext.figurine = selectFigurine.GetFigurine();
                SingletonComponent<ViewService>.Instance.AddView(worshipDetailContext);
                break;
            }
        }

        /// <summary>
        /// The same button codes applied to the picked mover. Movers own no cells, so Select goes
        /// straight to the MoveMove drag, and cancel only reparents and resets the view.
        /// </summary>
        private void OnClickOperationButtonMove(int state) {
            switch (state) {
            case Constants.WindowStateSelect:
                this.selectMoveFuniture.ChangeSelect(true);
                this.selectMoveFuniture.transform.SetParent(baseSelectGrid.transform, false);
                this.selectMoveFuniture.SetState(WorshipFigurine.Constants.WindowStateVisible);
                ChangeWindowState(Constants.WindowStateMoveMove);
                CheckSetMoveFigurine();
                break;
            case Constants.WindowStateMove:
                WorshipReceiptView.Context worshipReceiptContext = new WorshipReceiptView.Context();
                worshipReceiptContext.onCloseEvent = OnCloseReceiptView;
                worshipReceiptContext.figurine = this.selectMoveFuniture.GetFigurine();
                SingletonComponent<ViewService>.Instance.AddModalView(worshipReceiptContext);
                break;
            case Constants.WindowStateSelectMove:
                this.selectMoveFuniture.ChangeRotation();
                CheckSetMoveFigurine();
                break;
            case Constants.WindowStatePinch:
                bool reversed = false;
                if (this.selectMoveFuniture.GetSelectFigurine().reversed == WorshipFigurine.Constants.Reversed) {
                    reversed = true;
                }

                RpcService callService = SingletonComponent<RpcService>.Instance;

                if (this.listItemId != null) {
                    callService.Call(
                        Quavibex.Commands.Palace.SetObject(this.room.roomNumber, this.listItemId, this.selectMoveFuniture.GetSelectFigurine().gridX, this.selectMoveFuniture.GetSelectFigurine().gridY, reversed),
                        (JsonObject result) => {
                            this.OnRpcSetMoveObject(result, true);
                        }
                    );
                } else {
                    callService.Call(
                        Quavibex.Commands.Palace.MoveObject(this.selectMoveFuniture.GetSelectFigurine().figurineId, this.selectMoveFuniture.GetSelectFigurine().gridX, this.selectMoveFuniture.GetSelectFigurine().gridY, reversed),
                        (JsonObject result) => {
                            this.OnRpcSetMoveObject(result);
                        }
                    );
                }
                break;
            case Constants.WindowStateMoveMove:
                if(this.listItemId == null) {
                    this.selectMoveFuniture.SetState(WorshipFigurine.Constants.WindowStateNormal);
                    this.selectMoveFuniture.transform.SetParent(this.baseFurnitureGrid.transform, false);
                    this.selectMoveFuniture.ResetSelectFigurine();
                    this.selectMoveFuniture = null;
                } else {
                    SelectListStop();
                }
                ChangeWindowState(Constants.WindowStateNormal);
                break;
            case WorshipOperation.Constants.TypeDetail:
                // Detail prefers selectFigurine and falls back to the mover; with nothing picked,
                // no popup opens.
                var figurine = selectFigurine == null ? (selectMoveFuniture == null ? null : selectMoveFuniture.GetFigurine()) : selectFigurine.GetFigurine();
                if (figurine == null) {
                    return;
                }
                WorshipDetailPopUp.Context worshipDetailContext = new WorshipDetailPopUp.Context();
                worshipDetailContext.onCloseEvent += OnClickDetailCloseButton;
                worshipDetailContext.figurine = figurine;
                SingletonComponent<ViewService>.Instance.AddModalView(worshipDetailContext);
                break;

            }
        }

        /// <summary>
        /// Cell taps from the checker, routed by windowState. Normal always picks; Select picks
        /// only when no mover is picked. Move and MoveMove drag the pick to the tapped cell and
        /// recheck it, ignoring off-grid taps. Pinch and SelectMove ignore taps.
        /// </summary>
        private void OnClickGridButton(Vector2 vec2) {

            switch (this.windowState) {
            case Constants.WindowStateNormal:
                SelectFigurine(vec2);
                break;
            case Constants.WindowStateSelect:
                if (this.selectMoveFuniture == null) {
                    SelectFigurine(vec2);
                }
                break;
            case Constants.WindowStateMove:
                if(vec2.x < 0 || vec2.y < 0) {
                    return;
                }
                if (selectFigurine == null) {
                    return;
                }
                selectFigurine.MoveSelectFigurine(vec2);
                CheckSetFigurine();
                SingletonComponent<SoundService>.Instance.PlaySe("_10070001", SoundService.AudioSourceChannel.COMMON);
                break;
            case Constants.WindowStateMoveMove:
                if (vec2.x < 0 || vec2.y < 0) {
                    return;
                }
                if (this.selectMoveFuniture == null) {
                    return;
                }
                this.selectMoveFuniture.MoveSelectFigurine(vec2);
                this.CheckSetMoveFigurine();
                SingletonComponent<SoundService>.Instance.PlaySe("_10070001", SoundService.AudioSourceChannel.COMMON);
                break;
            default:
                break;
            }
        }

        /// <summary>
        /// A pinch starts only from Normal, so pressing the character while something is picked
        /// does nothing. The character is lifted to baseSelectGrid, and the overlay is shown so
        /// that its pointer-exit can end the pinch.
        /// </summary>
        private void PinchStartDecision() {
            if (this.windowState != WorshipGrid.Constants.WindowStateNormal) {
                return;
            }

            this.pinchDecision.gameObject.SetActive(true);
            this.mainCharacter.StartPinch();
            this.mainCharacter.transform.SetParent(this.baseSelectGrid.transform, false);

            ChangeWindowState(WorshipGrid.Constants.WindowStatePinch);
        }

        /// <summary>
        /// Reached from both the character's pointer-up and the overlay's pointer-exit; the state
        /// guard turns the second call into a no-op.
        /// </summary>
        private void PinchEndDecision() {
            if(this.windowState != WorshipGrid.Constants.WindowStatePinch) {
                return;
            }

            this.mainCharacter.transform.SetParent(this.baseFurnitureGrid.transform, false);
            this.mainCharacter.EndPinch();
            this.pinchDecision.gameObject.SetActive(false);

            ChangeWindowState(WorshipGrid.Constants.WindowStateNormal);
        }

        /// <summary>
        /// Tapping the picked mover again in SelectMove, when it is not a new list item, drops the
        /// pick. In Normal a tap picks the mover and runs CorrectSet on it. Other states ignore the
        /// tap.
        /// </summary>
        private void OnClickMoveFuniture(WorshipCharacterFuniture funiture) {
            if (this.selectMoveFuniture == funiture && this.listItemId == null && this.windowState == WorshipGrid.Constants.WindowStateSelectMove) {
                this.selectMoveFuniture.SetState(WorshipFigurine.Constants.WindowStateNormal);
                this.selectMoveFuniture.transform.SetParent(this.baseFurnitureGrid.transform, false);
                this.selectMoveFuniture.ResetSelectFigurine();
                this.selectMoveFuniture = null;
                ChangeWindowState(Constants.WindowStateNormal);
            } else if(this.windowState == WorshipGrid.Constants.WindowStateNormal) {
                this.selectMoveFuniture = funiture;
                ChangeWindowState(WorshipGrid.Constants.WindowStateSelectMove);
                this.selectMoveFuniture.SetState(WorshipFigurine.Constants.WindowStateSelect);
                this.selectMoveFuniture.CorrectSet();
            }
        }

        /// <summary>
        /// Opens the list view; its close callback starts placement in OnCloseListView.
        /// </summary>
        public void OnClickListButton() {
            WorshipListView.Context context = new WorshipListView.Context();
            context.grids = grids;
            context.onCloseEvent = OnCloseListView;
            SingletonComponent<ViewService>.Instance.AddModalView(context);
        }

        /// <summary>
        /// Asks for confirmation first; OnCloseAllReceiptView makes the server call.
        /// </summary>
        public void OnClickPutAllButton() {
            WorshipReceiptAllView.Context worshipAllReceiptContext = new WorshipReceiptAllView.Context();
            worshipAllReceiptContext.onCloseEvent = OnCloseAllReceiptView;
            SingletonComponent<ViewService>.Instance.AddModalView(worshipAllReceiptContext);
        }

        private void OnClickDetailCloseButton() {

        }
    }
}
