/*
 * Keeps a static table of banned words and reports whether a text contains any of them. LoadText
 * splits a word list and files each word under its first character, as a list of WordGroup trees
 * for the remaining characters and, for one-character words, a set entry. LoadText must run before
 * Filter, and repeated calls add to the same static table. Filter folds full-width characters to
 * half-width and lowercases the text, then tries every position whose character is a table key. It
 * hands the rest of each match to WordGroup.WordGroupEquals, using a Record as the moving cursor,
 * and returns only true or false.
 */
using System.Collections.Generic;

namespace FilterWord
{
    public sealed class FilterHandler
    {
        /// <summary>
        /// Keyed by the first character of each banned word; each list holds the trees for the
        /// second character onward. A key in _singleWordSet is also a banned word alone.
        /// </summary>
        private static Dictionary<char, List<WordGroup>> _wordGroupDict = new Dictionary<char, List<WordGroup>>();

        /// <summary>
        /// The one-character banned words.
        /// </summary>
        private static HashSet<char> _singleWordSet = new HashSet<char>();

        public static void LoadText(string text)
        {
            // Words are separated by the ideographic comma '、' or by ','; empty entries from
            // doubled or trailing separators are skipped below.
            string[] words = text.Split(new char[] { '、', ',' });

            foreach (string word in words)
            {
                char[] w = word.ToCharArray();
                if (w.Length == 0)
                {
                    continue;
                }
                // A one-character word is added to the set and still falls through, so its
                // character also becomes a dictionary key.
                if (w.Length == 1)
                {
                    _singleWordSet.Add(w[0]);
                }
                List<WordGroup> wordGroup;
                // First word with this first character: build a new chain. For example, "abc"
                // gives key 'a' with a list holding b → c, and c is marked IsFilter.
                if (!_wordGroupDict.TryGetValue(w[0], out wordGroup))
                {
                    wordGroup = new List<WordGroup>();
                    WordGroup g = new WordGroup();
                    if (w.Length > 1)
                    {
                        g.Word = w[1];
                    }
                    else
                    {
                        // A one-character word needs only its key; _singleWordSet marks it banned.
                        _wordGroupDict.Add(w[0], wordGroup);
                        continue;
                    }

                    // temp walks down the chain as each node is appended, because AddWordGroup
                    // returns the node it added; after the loop, temp is the last character's
                    // node.
                    WordGroup temp = g;
                    for (int i = 2; i < w.Length; i++)
                    {
                        WordGroup newGroup = new WordGroup()
                        {
                            Word = w[i],
                        };
                        temp = temp.AddWordGroup(newGroup);
                    }
                    temp.IsFilter = true;
                    wordGroup.Add(g);
                    _wordGroupDict.Add(w[0], wordGroup);
                }
                else
                {
                    // Key already present: the loop only runs for i = 1, since both branches
                    // break. It finds or creates the root for the second character and then walks
                    // the rest of the word below that root.
                    WordGroup g;
                    WordGroup g2 = null;
                    for (int i = 1; i < w.Length; i++)
                    {
                        bool isGroupEquals = false;
                        foreach (WordGroup wg in wordGroup)
                        {
                            if (wg.IsWordEquals(w[i]))
                            {
                                isGroupEquals = true;
                                g2 = wg;
                                break;
                            }
                        }

                        // No root holds the second character, so a new root is added with the
                        // remaining characters chained under it. For example, adding "axy" when
                        // "abc" exists gives a second root x → y.
                        if (!isGroupEquals)
                        {
                            WordGroup newGroup = new WordGroup()
                            {
                                Word = w[i],
                            };
                            wordGroup.Add(newGroup);
                            g2 = newGroup;
                            for (int j = i + 1; j < w.Length; j++)
                            {
                                WordGroup newGroup2 = new WordGroup()
                                {
                                    Word = w[j],
                                };
                                g2 = g2.AddWordGroup(newGroup2);
                            }
                            g2.IsFilter = true;
                            break;
                        }
                        else
                        {
                            // A root matches, so existing children are followed where they match
                            // and created where they don't. For example, "abd" after "abc" shares
                            // b and adds d beside c. The last character's node is marked as a word
                            // end, which for a two-character word is the root itself.
                            for (int j = i + 1; j < w.Length; j++)
                            {
                                g = g2.WordGroupEquals(w[j]);
                                if (g == null)
                                {
                                    g = new WordGroup()
                                    {
                                        Word = w[j],
                                    };
                                    g2 = g2.AddWordGroup(g);
                                }
                                else
                                {
                                    g2 = g;
                                }
                            }
                            g2.IsFilter = true;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A match may skip characters that are not CJK ideographs, ASCII letters or digits, so
        /// with "abc" banned, "a-b c" also matches. A one-character banned word matches wherever
        /// its character appears.
        /// </summary>
        public static bool Filter(string text)
        {
            // Folding first lets full-width letters and digits match their ASCII forms; for
            // example, 'Ａ' becomes 'a'.
            text = ToDBC(text);
            char[] words = text.ToCharArray();

            // 只有一个汉字字符
            if (words.Length == 1)
            {
                // For a one-character text, a key match decides the result at once. A character
                // that is not a key falls through to the loop, which finds nothing and returns
                // false.
                foreach (var l in _wordGroupDict.Keys)
                {
                    if (l.Equals(words[0]))
                    {
                        // A single-character text is banned only when it is a one-character
                        // banned word.
                        return _singleWordSet.Contains(l);
                    }

                }
            }

            for (int i = 0; i < words.Length; i++)
            {
                // At the last character only a one-character banned word can still start, so
                // finding the key there ends the scan either way.
                if (i == words.Length - 1)
                {
                    // 只有末尾一个字符 != 汉字特殊字符
                    foreach (var l in _wordGroupDict.Keys)
                    {
                        if (l.Equals(words[i]))
                        {
                            if (_singleWordSet.Contains(l))
                            {
                                words[i] = '*';
                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        }
                    }
                }
                    // 其他正常计算汉字特殊字符表
                foreach (var l in _wordGroupDict.Keys)
                {
                    // Scanning the keys one by one is the same as a key lookup for words[i]; at
                    // most one key can match.
                    if (l.Equals(words[i]))
                    {
                        List<WordGroup> wordGroupList = _wordGroupDict[l];
                        // A one-character banned word matches at once, before any longer word with
                        // the same first character is tried.
                        if (_singleWordSet.Contains(l))
                        {
                            return true;
                        }

                        foreach (WordGroup w in wordGroupList)
                        {
                            // begin marks the first character, and offset 1 points the cursor at
                            // the next one, which the root must match. Each root gets a fresh
                            // Record, so a failed attempt does not shift the cursor for the next
                            // root.
                            Record r = new Record()
                            {
                                begin = i,
                                offset = 1,
                            };
                            if (w.WordGroupEquals(words, r) == 1)
                            {
                                return true;
                            }
                        }

                    }
                }
            }
            // No position started a match.
            return false;
        }

        /// <summary>
        /// 判断是否是汉字
        /// </summary>
        public static bool IsCHS(char character)
        {
            // This is the range U+4E00 to U+9FA5 of CJK Unified Ideographs. These characters, with
            // digits and letters, are the ones matching looks at; any other character is skipped
            // as a separator.
            if (character >= '一' && character <= '龥')
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only ASCII digits count here; full-width digits count too once ToDBC has folded them in
        /// Filter.
        /// </summary>
        public static bool IsNum(char character)
        {
            if (character >= '0' && character <= '9')
            {
                return true;
            }
            return false;
        }

        public static bool IsAlphabet(char character)
        {
            if ((character >= 'a' && character <= 'z' )|| (character >= 'A' && character <= 'Z'))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 全角转换为半角
        /// </summary>
        /// <param name="input">输入字符串</param>
        /// <returns>半角</returns>
        private static string ToDBC(string input)
        {
            char[] c = input.ToCharArray();
            for (int i = 0; i < c.Length; i++)
            {
                // 12288 is the ideographic space and becomes an ordinary space. The values 65281
                // to 65374 are the full-width forms of ASCII '!' to '~', and subtracting 65248
                // maps each one onto its ASCII character; for example, 65313 'Ａ' becomes 65 'A'.
                if (c[i] == 12288)
                {
                    c[i] = (char)32;
                    continue;
                }
                else if (c[i] > 65280 && c[i] < 65375)
                    c[i] = (char)(c[i] - 65248);
            }
            // Lowercasing after the fold makes full-width capitals end up as lowercase ASCII.
            return new string(c).ToLower();
        }
    }
}
