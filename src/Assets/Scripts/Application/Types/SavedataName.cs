/*
 * Maps a SavedataType to its display name: value 1 gives the first entry and 2 the second.
 */
namespace Quavibex.Types
{
    public static class SavedataName
    {
        private static string[] SAVEDATA_NAMES = new string[] {"ファイルA", "ファイルB"};

        public static string GetName(SavedataType type)
        {
            // Any type value other than 1 or 2 throws IndexOutOfRangeException.
            return SAVEDATA_NAMES[(int) type - 1];
        }
    }
}
