/// <summary>
/// Kinds of recipe reset, numbered from one: point, social, cash.
/// </summary>
public enum RECIPE_RESET_TYPE
{
    POINT = 1,
    SOCIAL = 2,
    CASH = 3,
}
