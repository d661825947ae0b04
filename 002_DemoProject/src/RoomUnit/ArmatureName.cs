/*
 * String constants for DragonBones armature names; CatHead builds from CATHEAD, and CatFortune
 * passes the same literal that CATFORTUNE holds.
 */
namespace RoomUnit
{
	public sealed class ArmatureName
	{
		public const string DOOR = "Door";

		public const string CAT = "Cat";

		public const string CATWORK = "CatWork";

		public const string CATCOQUETRY = "CatCoquetry";

		public const string CATFORTUNE = "招财猫";

		public const string PLAYER = "Player";

		public const string CATHEAD = "CatHead";

		public const string RADIO = "Radio";

		public const string CATCOQUETRYCLONE = "CatCoquetry(Clone)";
	}
}
