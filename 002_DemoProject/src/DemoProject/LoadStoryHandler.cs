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

        /// <summary>
        /// Expects a resource at Story/CSV/&lt;storyName&gt; with seven comma-separated columns per
        /// line; a missing asset or a short line throws.
        /// </summary>
        public List<StoryFormat> LoadStory(string storyName)
        {
            List<StoryFormat> storyList = new List<StoryFormat>();
            TextAsset asset = (TextAsset)Resources.Load("Story/CSV/" + storyName);
            string[] lines = asset.text.Split('\n');
            // Skips the last split piece when it is empty, as it is when the file ends with a
            // newline.
            for (int i = 0; i < lines.Length - (lines[lines.Length - 1].Length == 0 ? 1 : 0); i++)
            {

                // Drops a trailing carriage return so CRLF files parse the same as LF files.
                string line0 = lines[i].Split('\r')[0];
                string[] line = line0.Split(',');
                StoryFormat form = new StoryFormat()
                {
                    dir = line[0],
                    name = line[1],
                    fontColor = line[2],
                    content = line[3],
                    action = line[4],
                };
                // Empty event columns leave the arrays unset rather than holding one empty entry.
                if (!string.IsNullOrEmpty(line[5]))
                    form.beginEvts = line[5].Split('|');
                if (!string.IsNullOrEmpty(line[6]))
                    form.finishEvts = line[6].Split('|');
                storyList.Add(form);
            }
            return storyList;
        }

        public string[] LoadAllStory()
        {
            TextAsset asset = (TextAsset)Resources.Load("Story/CSV/allStory");
            // Story names are one comma-separated list, not one per line.
            string[] lines = asset.text.Split(',');
            return lines;
        }

        public List<StoryConfig> StoryConfigs()
        {
            UnityJsonConfig<StoryConfig> storyConfigs = UnityJsonHelper.LoadConfig<UnityJsonConfig<StoryConfig>>("Story/CSV/StoryConfig");
            return storyConfigs.ConfigInfo;
        }

    }
}
