public static class MGlobalDefine
{
    public enum EDictionaryType
    {
        DICTIONARY_NOT_RANK = 2000 + JalbeRix.Define.MAX_VIP,
    }
}
