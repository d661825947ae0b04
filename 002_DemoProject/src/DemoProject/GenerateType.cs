/*
 * Lists generation kinds: a Null first value, plus JumpOver and DeliverLetters.
 */
namespace DemoProject
{
    public enum GenerateType
	{
        Null,
        JumpOver,
        DeliverLetters,
	}
}
