/*
 * Key names for PlayerPrefs; SequentialManager reads SEASON and MONTH with them.
 */
using UnityEngine;

namespace RoomUnit
{
    public sealed class PlayerPrefsKey
    {
        public const string SEASON = "Season";
        public const string FILENUMBER = "FileNumber";
        public const string PRICE = "Price";
        public const string YEAR = "Year";
        public const string MONTH = "Month";
    }
}
