
/// <summary>
/// 今いる部屋(背景)の番号を持つ。BtnManagerと各ステージがこの値で移動を判定する。
/// </summary>
public class StageStat
{
	/// <summary>
	/// One shared instance holds the room number, which is 0 until SetStageState is called.
	/// </summary>
	public static readonly StageStat Stage = new StageStat();

	private int StageState;

	public void SetStageState(int state)
	{
		StageState = state;
	}

	public int GetStageState()
	{
		return StageState;
	}
}
