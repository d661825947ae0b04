/*
 * Represents one node in a tree of banned-word characters. Word is the node's character, IsFilter
 * marks that a banned word ends here, and the private list holds the nodes for the next character.
 * LoadText builds the trees through AddWordGroup and the single-character WordGroupEquals. Filter
 * matches through the recursive WordGroupEquals, which advances one shared Record as it descends.
 */
using System.Collections.Generic;

namespace FilterWord
{
    public class WordGroup
    {
        private List<WordGroup> _wordGroup = new List<WordGroup>();

        public char Word { get; set; }

        public bool IsFilter { get; set; }

        public WordGroup AddWordGroup(WordGroup wordGroup)
        {
            // A node whose Word is still '\0' takes no child and returns null. Otherwise the added
            // node is returned, so callers can keep chaining from it.
            if (Word.Equals(default(char)))
            {
                return null;
            }
            _wordGroup.Add(wordGroup);
            return wordGroup;
        }

        public bool IsWordEquals(char word)
        {
            return Word.Equals(word);
        }

        /// <summary>
        /// Returns 1 when this node, and possibly its descendants, match the text from
        /// record.Cursor onward, and 0 otherwise. The same Record is passed down the recursion, so
        /// its offset keeps growing as characters are consumed.
        /// </summary>
        public int WordGroupEquals(char[] words, Record record)
        {
            // Separators before this node's character are skipped; running off the end of the text
            // means no match.
            while (!FilterHandler.IsCHS(words[record.Cursor])
                && !FilterHandler.IsAlphabet(words[record.Cursor])
                && !FilterHandler.IsNum(words[record.Cursor]))
            {
                record.offset++;
                if (record.Cursor >= words.Length)
                {
                    return 0;
                }
            }

            if (Word.Equals(words[record.Cursor]))
            {
                record.offset++;
                // This character was the text's last, so the match holds only if a banned word
                // ends here.
                if (record.Cursor == words.Length)
                {
                    if (IsFilter)
                    {
                        return 1;
                    }
                    else
                        return 0;
                }
                else
                {
                    while (!FilterHandler.IsCHS(words[record.Cursor])
                && !FilterHandler.IsAlphabet(words[record.Cursor])
                && !FilterHandler.IsNum(words[record.Cursor]))
                    {
                        record.offset++;
                        // Only separators are left: the match counts if this node ends a banned word.
                        if (record.Cursor >= words.Length)
                        {
                            return IsFilter ? 1 : 0;
                        }
                    }

                    // A node with no children ends the match as found.
                    if (_wordGroup.Count <= 0) 
                        return 1;
                    foreach (var g in _wordGroup)
                    {
                        // Only the first child holding the next character is tried. If that deeper
                        // match fails, the result still counts when a banned word ends at this
                        // node. For example, with "ab" and "abcd" banned, "abcx" fails at c but
                        // matches through b.
                        if (g.IsWordEquals(words[record.Cursor]))
                        {
                            return g.WordGroupEquals(words, record) == 1 || IsFilter ? 1 : 0;
                        }
                    }
                }
                // No child takes the next character: a node that ends a banned word still matches.
                return IsFilter ? 1 : 0;
                
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Returns the child holding word, or null; LoadText uses this to reuse shared prefixes.
        /// </summary>
        public WordGroup WordGroupEquals(char word)
        {
            foreach (var g in _wordGroup)
            {
                if (g.IsWordEquals(word))
                {
                    return g;
                }
            }
            return null;
        }

        public List<WordGroup> WordEquals(char word)
        {
            // Returns this node's children only when its own Word is set and equals word;
            // otherwise it returns null.
            if (Word.Equals(default(char)))
            {
                return null;
            }
            if (!Word.Equals(word))
            {
                return null;
            }

            return _wordGroup;
        }

        public List<WordGroup> WordEquals(char word, char[] filter)
        {
            if (Word.Equals(default(char)))
            {
                return null;
            }
            if (!Word.Equals(word))
            {
                return null;
            }

            return _wordGroup;
        }
    }

}
