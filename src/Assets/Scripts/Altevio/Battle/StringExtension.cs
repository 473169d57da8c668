/*
 * Title-cases a string with the current culture's rules. CommandBuilder uses this to turn
 * "command_type" values into class name suffixes.
 */
using System.Globalization;

namespace Quavibex.Battle
{
    public static class StringExtension 
    {
        public static string ToTitleCase(this string self)
	    {
		    TextInfo myTI = CultureInfo.CurrentCulture.TextInfo;
            return myTI.ToTitleCase(self);
	    }
    }
}
