/// <summary>
/// Exposes the combine slot count as the monster count a mix needs.
/// </summary>
public class DefineMath
{
    public const int NEED_MIX_MONSTER_COUNT = JalbeRix.Define.COMBINE_MONSTER_SLOT;
}
