// Stand-in for I2 Localization: ScriptLocalization, the generated class that resolves terms through LocalizationManager.
namespace I2.Loc
{
    public static class ScriptLocalization
    {
        public static string Get(string term, bool fixForRTL = false, bool ignoreRTLnumbers = true)
        {
            return LocalizationManager.GetTermTranslation(term, fixForRTL);
        }
    }
}
