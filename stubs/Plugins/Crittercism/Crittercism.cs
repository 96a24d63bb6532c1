// Stand-in for the Crittercism Unity SDK: keeps the user name and the last breadcrumbs, and logs handled exceptions with them.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Crittercism
{
    const int MaxBreadcrumbs = 100;
    static readonly Queue<string> s_Breadcrumbs = new Queue<string>();

    static string s_Username;

    public static void SetUsername(string username)
    {
        s_Username = username;
    }

    public static void LeaveBreadcrumb(string breadcrumb)
    {
        if (s_Breadcrumbs.Count == MaxBreadcrumbs) s_Breadcrumbs.Dequeue();
        s_Breadcrumbs.Enqueue(breadcrumb);
    }

    public static void LogHandledException(Exception e)
    {
        Debug.LogWarning(string.Format("Crittercism handled exception (user {0}, last breadcrumb {1}): {2}",
            s_Username, s_Breadcrumbs.Count > 0 ? s_Breadcrumbs.ToArray()[s_Breadcrumbs.Count - 1] : "-", e));
    }
}
