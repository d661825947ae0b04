/*
 * Declares two parameterless delegate types and a stage interface with initialize and start
 * methods.
 */
namespace DemoProject
{
    public delegate void StageRoleEvt();
    public delegate void StoryFinishHandler();

	public interface iStage
	{
		// 初始化的时候，业务流程需要按照顺序进行
		void InitializeStage();

		void StartStage();
	}
}
