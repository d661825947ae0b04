namespace DemoProject
{
	/// <summary>
	/// Withdraw is the only member that reports an outcome, through its bool. The others return
	/// nothing.
	/// </summary>
	public interface IMoney
	{
		// 玩家金额
		void InitializeMoney();

		// 玩家提现
		bool Withdraw(float value);

		// 玩家充值
		void PayIn(float value);

		// 玩家赚取
		void Earning(float value, bool isPlay = true);

		// 玩家余额
		float Balance { get; }
	}
}
