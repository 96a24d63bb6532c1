/*
 * Shared text helpers for the UI: numbers, levels, ranks, times and schedules, null-terminated
 * UTF-8 packing for packet buffers, and chat masking. Every formatted string goes through Format,
 * which does not throw on a bad pattern. Localized words come from Term, which falls back to fixed
 * English text when the localization has no entry. Numbers written with N0 use the current
 * culture's group separator.
 */
using System;
using System.Text;
using I2.Loc;

public static partial class StringMng
{
    // A text of spaces only is empty too.
    public static bool IsEmpty(this string str)
    {
        return string.IsNullOrWhiteSpace(str);
    }

    /// <summary>
    /// Unlike IsEmpty, text made only of spaces counts as valid here; only null or "" fails.
    /// </summary>
    public static bool IsValid(string str)
    {
        return !string.IsNullOrEmpty(str);
    }

    /// <summary>
    /// A null pattern yields "". A pattern that string.Format rejects, such as "{0" or "{2}" with
    /// two args, comes back unchanged.
    /// </summary>
    public static string Format(string format, params object[] args)
    {
        if (format == null)
            return string.Empty;
        try
        {
            return string.Format(format, args);
        }
        catch (FormatException)
        {
            return format;
        }
    }

    // Packet strings are UTF-8, zero-terminated inside a fixed-size array.
    public static void StringToByte(string str, ref byte[] buffer)
    {
        if (buffer == null)
            return;
        // Clearing first leaves no bytes of an older, longer string behind.
        Array.Clear(buffer, 0, buffer.Length);
        if (string.IsNullOrEmpty(str))
            return;
        byte[] bytes = Encoding.UTF8.GetBytes(str);
        // At most Length - 1 bytes are copied, so the last byte stays 0. For example, a buffer of
        // 8 and the 10-byte "abcdefghij" gets "abcdefg" plus the terminator, and a zero-length
        // buffer gets nothing.
        Array.Copy(bytes, buffer, Math.Min(bytes.Length, Math.Max(0, buffer.Length - 1)));
    }

    public static string ByteToString(byte[] buffer)
    {
        if (buffer == null)
            return string.Empty;
        // Reads up to the first 0 byte; a buffer with no 0 byte is decoded whole.
        int length = Array.IndexOf(buffer, (byte)0);
        return Encoding.UTF8.GetString(buffer, 0, length < 0 ? buffer.Length : length);
    }

    /// <summary>
    /// Looks up a localization term by key; a missing or empty translation gives the fallback.
    /// </summary>
    private static string Term(string key, string fallback)
    {
        string text = ScriptLocalization.Get(key);
        return string.IsNullOrEmpty(text) ? fallback : text;
    }

    public static string GetCountString(long count)
    {
        return count.ToString("N0");
    }

    public static string GetLoopCountString(long count)
    {
        return count.ToString("N0");
    }

    public static string GetPointString(long point)
    {
        return point.ToString("N0");
    }

    public static string GetPointGreaterString(long point)
    {
        // For example, 1000 gives "1,000+" under an English culture.
        return Format("{0}+", GetPointString(point));
    }

    public static string GetXCountString(double count)
    {
        return Format("x{0}", count.ToString("N0"));
    }

    public static string GetLevelString(long level)
    {
        return Format("Lv.{0}", level);
    }

    public static string GetSkillBookLevelString(long level)
    {
        return Format("Lv.{0}", level);
    }

    public static string GetEnchantString(long enchant)
    {
        return Format("+{0}", enchant);
    }

    public static string GetSoulString(long level)
    {
        // There is no space between the word and the number: level 3 gives "Soul3" when the term
        // falls back.
        return Format("{0}{1}", Term("Soul", "Soul"), level);
    }

    public static string GetKillString(long count)
    {
        return Format("{0} {1}", count.ToString("N0"), Term("Kill", "Kill"));
    }

    public static string GetVictoriesCount(long count)
    {
        return Format("{0} {1}", count.ToString("N0"), Term("Victories", "Wins"));
    }

    public static string GetTotalPlusCount(long total, long plus)
    {
        // A total of 1200 with a plus of 30 gives "1,200(+30)"; a plus of 0 or less shows the
        // total alone.
        return plus > 0 ? Format("{0}(+{1})", total.ToString("N0"), plus.ToString("N0")) : total.ToString("N0");
    }

    public static string GetFractionString(long cur, long max)
    {
        return Format("{0}/{1}", cur, max);
    }

    // Unranked (0) shows as "-".
    public static string GetRankString(int rank)
    {
        // Negative ranks also show "-".
        return rank > 0 ? rank.ToString("N0") : "-";
    }

    public static string GetRankString(int min, int max)
    {
        // Equal bounds print one number: (3,3) gives "3", while (1,10) gives "1~10".
        return min == max ? Format("{0}", min) : Format("{0}~{1}", min, max);
    }

    public static string GetRecordString(long total, long win)
    {
        // The percent is an integer and is truncated: 7 wins of 10 gives "7W 3L (70%)", and 2 of 3
        // gives 66%. With no games the rate is 0 instead of a division by zero.
        long rate = total > 0 ? win * 100 / total : 0;
        return Format("{0}W {1}L ({2}%)", win, total - win, rate);
    }

    /// <summary>
    /// Divides by unit until the value drops below it or GB is reached. Size 1536 with unit 1024
    /// gives 1.5 and so "1.5KB"; the "0.#" pattern keeps at most one decimal and drops a trailing
    /// .0.
    /// </summary>
    public static string GetFileSizeString(ulong size, ulong unit)
    {
        string[] names = { "B", "KB", "MB", "GB" };
        double value = size;
        int i = 0;
        while (value >= unit && i < names.Length - 1)
        {
            value /= unit;
            ++i;
        }
        return Format("{0:0.#}{1}", value, names[i]);
    }

    public static string GetTimeString(long seconds)
    {
        if (seconds < 0)
            seconds = 0;
        // Splits the total into days, hours, minutes and seconds, after clamping negatives to
        // zero: 90061 gives 1, 1, 1, 1 and so "1d 01:01:01" with the fallback term.
        return GetTimeString((int)(seconds / 86400), (int)(seconds / 3600 % 24), (int)(seconds / 60 % 60), (int)(seconds % 60));
    }

    // Each unit past its range carries into the next: 60 minutes are an hour.
    public static string GetTimeString(int days, int hours, int minutes, int seconds)
    {
        // For example, (0, 0, 90, 75) becomes minutes 91 and seconds 15, then hours 1 and minutes
        // 31, shown as "01:31:15".
        minutes += seconds / 60;
        seconds %= 60;
        hours += minutes / 60;
        minutes %= 60;
        days += hours / 24;
        hours %= 24;
        // Days appear only when above zero; hours, minutes and seconds are always two digits.
        if (days > 0)
            return Format("{0}{1} {2:D2}:{3:D2}:{4:D2}", days, Term("Day", "d"), hours, minutes, seconds);
        return Format("{0:D2}:{1:D2}:{2:D2}", hours, minutes, seconds);
    }

    public static string GetSimpleTimeString(long seconds)
    {
        if (seconds < 0)
            seconds = 0;
        return GetSimpleTimeString((int)(seconds / 86400), (int)(seconds / 3600 % 24), (int)(seconds / 60 % 60), (int)(seconds % 60));
    }

    // Only the two largest units, e.g. "2d 5h" or "3m 20s".
    public static string GetSimpleTimeString(int days, int hours, int minutes, int seconds)
    {
        string d = Term("Day", "d"), h = Term("Hour", "h"), m = Term("Minute", "m"), s = Term("Second", "s");
        // Values are shown as passed, with no carrying, so the long overload is the one that
        // normalizes. For example, (0, 2, 0, 5) gives "2h 0m", dropping the seconds.
        if (days > 0)
            return Format("{0}{1} {2}{3}", days, d, hours, h);
        if (hours > 0)
            return Format("{0}{1} {2}{3}", hours, h, minutes, m);
        if (minutes > 0)
            return Format("{0}{1} {2}{3}", minutes, m, seconds, s);
        return Format("{0}{1}", seconds, s);
    }

    public static string GetTimeLocalization(long seconds)
    {
        if (seconds < 0)
            seconds = 0;
        StringBuilder sb = new StringBuilder();
        // Hours are not capped at a day, so 90061 gives "25h 1m 1s". Under 60 seconds only the
        // seconds part appears, while 3600 gives "1h 0m 0s".
        if (seconds >= 3600)
            sb.Append(seconds / 3600).Append(Term("Hour", "h")).Append(' ');
        if (seconds >= 60)
            sb.Append(seconds / 60 % 60).Append(Term("Minute", "m")).Append(' ');
        sb.Append(seconds % 60).Append(Term("Second", "s"));
        return sb.ToString();
    }

    public static string GetTimeGapString(string last_time)
    {
        DateTime time;
        // Text without a zone is read as UTC; unparsable text gives "".
        if (!DateTime.TryParse(last_time, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AssumeUniversal | System.Globalization.DateTimeStyles.AdjustToUniversal, out time))
            return string.Empty;
        TimeSpan gap = DateTime.UtcNow - time;
        if (gap.TotalDays >= 1)
            return Format("{0}{1}", (int)gap.TotalDays, Term("DaysAgo", "d ago"));
        if (gap.TotalHours >= 1)
            return Format("{0}{1}", (int)gap.TotalHours, Term("HoursAgo", "h ago"));
        // Anything under a minute, and a time in the future, shows as 1 minute. Units are
        // truncated, so a 90-minute gap gives "1h ago".
        return Format("{0}{1}", Math.Max(1, (int)gap.TotalMinutes), Term("MinutesAgo", "m ago"));
    }

    // Days the schedule opens (flag per weekday, Sunday first) and its open-close windows (HHMM).
    public static string GetScheduleString(JalbeRix.Table._TABLE_SCHEDULE schedule)
    {
        if (schedule == null)
            return string.Empty;
        StringBuilder sb = new StringBuilder();
        // Index i is cast to DayOfWeek, so index 0 is Sunday. The English day name is the term
        // key, and its first three letters, such as "Mon", are the fallback.
        for (int i = 0; i < schedule.nWeek.Length; ++i)
        {
            if (schedule.nWeek[i] != 0)
                sb.Append(Term(((DayOfWeek)i).ToString(), ((DayOfWeek)i).ToString().Substring(0, 3))).Append(' ');
        }
        foreach (var window in schedule.Schedule)
        {
            // Null entries and windows whose open time equals their close time are skipped.
            if (window == null || window.nOpenTime == window.nCloseTime)
                continue;
            // Each HHMM value is split by 100, so open 930 and close 2200 give "09:30~22:00 ". The
            // trailing space is trimmed at the end.
            sb.Append(Format("{0:D2}:{1:D2}~{2:D2}:{3:D2} ", window.nOpenTime / 100, window.nOpenTime % 100, window.nCloseTime / 100, window.nCloseTime % 100));
        }
        return sb.ToString().TrimEnd();
    }

    // Banned words (TABLE_BANNED_CHAT) are masked with '*'.
    public static string TextFillter_Chat(string text)
    {
        if (string.IsNullOrEmpty(text))
            return text;
        // Each banned word is searched case-insensitively and replaced by as many '*' as it has
        // characters.
        foreach (_TABLE_BANNED_CHAT banned in TableManager.Inst.m_TABLE_BANNED_CHAT.All())
        {
            if (string.IsNullOrEmpty(banned.szName))
                continue;
            int index = text.IndexOf(banned.szName, StringComparison.OrdinalIgnoreCase);
            while (index >= 0)
            {
                // The replacement keeps the text length, so the next search can start right after
                // the masked span. For example, banning "bad" turns "Bad bad" into "*** ***".
                text = text.Substring(0, index) + new string('*', banned.szName.Length) + text.Substring(index + banned.szName.Length);
                index = text.IndexOf(banned.szName, index + banned.szName.Length, StringComparison.OrdinalIgnoreCase);
            }
        }
        return text;
    }
}
