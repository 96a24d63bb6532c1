using System;

namespace SupportService
{
    public class Notice
    {
        public Type type;
        public string message;
        public string link;
        public string starttime;
        public string endtime;

        /// <summary>
        /// A notice with a message, shown only inside its period when it has one.
        /// </summary>
        public bool IsValid()
        {
            if (string.IsNullOrEmpty(message))
                return false;

            DateTime now = DateTime.UtcNow;
            if (!string.IsNullOrEmpty(starttime) && now < SupportService.DateTimeParse(starttime))
                return false;
            if (!string.IsNullOrEmpty(endtime) && SupportService.DateTimeParse(endtime) < now)
                return false;
            return true;
        }
    }
}
