/// <summary>
/// A named combo of five key and skill-index steps; the constructor creates every step, so the
/// array never holds nulls.
/// </summary>
public class _TABLE_ATTACK_COMBO
{
	public class INFO
	{
		public uint dwKey;

		public uint dwSkill_index;
	}

	public uint dwID;

	public string szName;

	public _TABLE_ATTACK_COMBO.INFO[] info = new _TABLE_ATTACK_COMBO.INFO[5];

	public _TABLE_ATTACK_COMBO()
	{
		for (int i = 0; i < 5; i++)
		{
			this.info[i] = new _TABLE_ATTACK_COMBO.INFO();
		}
	}
}
