/*
 * Reads story data from Unity Resources under Story/CSV: a named CSV becomes a list of StoryFormat
 * rows, the allStory asset becomes an array of comma-separated names, and a JSON config yields
 * StoryConfig entries. The class keeps no state, so its methods can be called in any order.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.U2D;

namespace DemoProject
{
    public sealed class LoadStoryHandler
    {

        public LoadStoryHandler()
        {

        }

        public List<StoryFormat> LoadStory(string storyName)
        {
            List<StoryFormat> storyList = new List<StoryFormat>();
            TextAsset asset = (TextAsset)Resources.Load("Story/CSV/" + storyName);
            string[] lines = asset.text.Split('\n');
            // Skips the last split piece when it is empty, as it is when the file ends with a
            // newline.
            for (int i = 0; i < lines.Length - (lines[lines.Length - 1].Length == 0 ? 1 : 0); i++)
            {

                // Dropping everything from '\r' on keeps CRLF line endings out of the last column.
                string line = lines[i].Split('\r')[0];
                // Each row needs at least seven comma-separated columns, and a comma inside a
                // field shifts every later column.
                string[] columns = line.Split(',');
                StoryFormat form = new StoryFormat()
                {
                    dir = columns[0],
                    name = columns[1],
                    fontColor = columns[2],
                    content = columns[3],
                    action = columns[4],
                };
                // An empty event column leaves the array unset; "a|b" gives two events.
                if (!string.IsNullOrEmpty(columns[5]))
                    form.beginEvts = columns[5].Split('|');
                if (!string.IsNullOrEmpty(columns[6]))
                    form.finishEvts = columns[6].Split('|');
                storyList.Add(form);
            }
            return storyList;
        }

        public string[] LoadAllStory()
        {
            TextAsset asset = (TextAsset)Resources.Load("Story/CSV/allStory");
            // Pieces are not trimmed, so spaces or newlines stay in the names.
            return asset.text.Split(',');
        }

        public List<StoryConfig> StoryConfigs()
        {
            return UnityJsonHelper.LoadConfig<UnityJsonConfig<StoryConfig>>("Story/CSV/StoryConfig").ConfigInfo;
        }

    }
}
