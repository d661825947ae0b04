/*
 * Tracks a match in progress; Cursor is begin plus offset, the position being matched.
 */
namespace FilterWord
{
    public sealed class Record
    {
        public int begin;
        public int offset;
        public int Cursor
        {
            get
            {
                return begin + offset;
            }
        }
    }
}
