/*
 * Animation clip names kept as string constants; CATFORTUNE matches the skrrr clip that CatFortune
 * plays and rewinds.
 */
using RoomUnit;

namespace RoomUnit
{
	public class CatAction
	{
		public const string SLEEP = "sleepy";

		public const string BOOM = "boom";

		public const string YAWN = "ha";

		public const string TORSIONHEAD = "niu";

		public const string JUMP = "jump";

		public const string WORK = "looksix";

		public const string COQUETRY = "qiufuck";

		public const string SLEEPP = "sleepp";

		public const string CATHEAD1 = "正常";

		public const string CATHEAD2 = "猥琐";

		public const string CATHEAD3 = "惊恐";

		public const string CATFORTUNE = "skrrr";
	}
}
