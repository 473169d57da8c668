/*
 * Holds what sits on one grid cell of the worship room: at most one carpet and one furniture
 * figurine, each with an index stored beside it, plus a bit mask of which layers are filled. The
 * Set methods fill a layer and raise its bit. The Update methods only swap the figurine of a layer
 * that is already set. The Remove methods clear one layer and its bit, and ResetGrid clears both.
 * Readers pass TypeCarpet or TypeFurniture to pick a layer, and any other value gives null, -1 or
 * false.
 */
namespace Quavibex {

	using Quavibex.Models;

	public class WorshipGridData
    {
        private Figurine carpet;
        private Figurine furniture;
        private int carpetIndex;
        private int furnitureIndex;
        /// <summary>
        /// Bit mask of filled layers: 1 for carpet, 2 for furniture, 3 (TypeMax) when both are set,
        /// and 0 when the cell is empty.
        /// </summary>
        private int state;

        public WorshipGridData()
        {
            carpet = null;
            furniture = null;
            // -1 marks an empty layer's index, and it is the same value GetFigurineIndex returns
            // for an unknown layer.
            carpetIndex = -1;
            furnitureIndex = -1;
            state = 0;
        }

        public void SetCarpet(Figurine carpet, int index)
        {
            this.carpet = carpet;
            carpetIndex = index;
            // The OR keeps the furniture bit, so setting a carpet on a cell that already has
            // furniture gives state 3.
            state |= Constants.TypeCarpet;
        }

        public void SetFurniture(Figurine upperFigurine, int index)
        {
            furniture = upperFigurine;
            furnitureIndex = index;
            state |= Constants.TypeFurniture;
        }

        public void UpdateCarpet(Figurine carpet)
        {
            // The replacement is ignored unless SetCarpet ran first, so the carpet bit and index
            // stay in step with the figurine.
            if((state & Constants.TypeCarpet) != Constants.TypeCarpet)
            {
                return;
            }
            this.carpet = carpet;
		}

        public void UpdateFurniture(Figurine furniture)
        {
			if ((state & Constants.TypeFurniture) != Constants.TypeFurniture)
			{
				return;
			}
			this.furniture = furniture;
        }

        public void RemoveCarpet()
        {
            // The AND with the furniture bit drops only the carpet bit: state 3 becomes 2, and
            // state 1 becomes 0.
            state &= Constants.TypeFurniture; 
            carpet = null;
            carpetIndex = -1;
        }

        public void RemoveFurniture()
        {
            // Mirrors RemoveCarpet: state 3 becomes 1, and state 2 becomes 0.
            state &= Constants.TypeCarpet;
            furniture = null;
            furnitureIndex = -1;
        }

        public void ResetGrid()
        {
            carpet = null;
            furniture = null;
            carpetIndex = -1;
            furnitureIndex = -1;
            state = 0;
        }

        private void SelectFigurine()
        {

        }

        /// <summary>
        /// True only when the chosen layer holds this exact figurine reference; an empty layer or
        /// an unknown checkState gives false, even when the figurine passed is null.
        /// </summary>
        public bool CheckSelectData(Figurine figurine, int checkState)
        {
            var check = false;
            switch (checkState)
            {
                case Constants.TypeCarpet:
                    if (null != carpet &&
                        carpet == figurine)
                    {
                        check = true;
                    }
                    break;
                case Constants.TypeFurniture:
                    if (null != furniture &&
                        furniture == figurine)
                    {
                        check = true;
                    }
                    break;
            }
            return check;
        }

        public int GetState()
        {
            return state;
        }

        public Figurine GetFigurine(int checkState)
        {
            Figurine figurine = null;
            switch (checkState)
            {
                case Constants.TypeCarpet:
                    figurine = carpet;
                    break;
                case Constants.TypeFurniture:
                    figurine = furniture;
                    break;
            }
            return figurine;
        }

        public Figurine GetCarpet()
        {
            return carpet;
        }

        public Figurine GetFurniture()
        {
            return furniture;
        }

        /// <summary>
        /// Returns -1 for an empty layer or for a checkState other than 1 or 2.
        /// </summary>
        public int GetFigurineIndex(int checkState)
        {
            var index = -1;
            switch (checkState)
            {
                case Constants.TypeCarpet:
                    index = carpetIndex;
                    break;
                case Constants.TypeFurniture:
                    index = furnitureIndex;
                    break;
            }
            return index;
        }

        public int GetCarpetIndex()
        {
            return carpetIndex;
        }

        public int GetFurnitureIndex()
        {
            return furnitureIndex;
        }

        public static class Constants
        {
            public const int TypeCarpet = 1;
            public const int TypeFurniture = 2;
            /// <summary>
            /// Equals TypeCarpet | TypeFurniture, the state of a cell that holds both layers.
            /// </summary>
            public const int TypeMax = 3;
        }
    }
}
