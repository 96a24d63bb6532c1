/// <summary>
/// Names five start-up cases: notification, popup, store, coupon and reboot.
/// </summary>
public enum StartupFlag
{
    NOTIFICATION,
    POPUP,
    STORE,
    COUPON,
    REBOOT,
}
