// Stand-in for the Unity GCM push plug-in: this machine has no Google push service, so no registration id is ever issued.
public static class GCM
{
    static string s_RegistrationId = string.Empty;

    public static string GetRegistrationId()
    {
        return s_RegistrationId;
    }

    public static void Unregister()
    {
        s_RegistrationId = string.Empty;
    }
}
