/*
 * Turns event strings of the form name:arg-arg into ParseStoryEvtFormat records; StoryHelper.Prase
 * takes such records.
 */
namespace DemoProject
{
    /// <summary>
    /// 解析剧情对象自定义数据
    /// </summary>
    public class ParseStoryEvt
    {
        private static readonly char _colon = ':';//冒号
        private static readonly char line = '-';//-

       
        /// <summary>
        /// 解析 
        /// </summary>
        /// <param name="evts"></param>
        /// <returns></returns>
        public static System.Collections.Generic.List<ParseStoryEvtFormat> Parse(string[] evts)
        {
            var formats = new System.Collections.Generic.List<ParseStoryEvtFormat>();
            string[] eventData = null;
            string[] data = null;
            foreach (var evt in evts)
            {
                // A null or empty entry ends parsing: later entries are dropped and the records
                // built so far are returned.
                if (string.IsNullOrEmpty(evt))
                    return formats;
                eventData = evt.Split(_colon);
                // Only the text between the first and second colon is split on '-'. For example,
                // "bgm:play" gives name bgm and arguments [play]. An entry without a colon throws
                // here.
                data = eventData[1].Split(line);
                var evtFormat = new ParseStoryEvtFormat()
                {
                    evtName = eventData[0],
                    evtStr = data,
                };
                formats.Add(evtFormat);
            }
            return formats;
        }
    }
}
