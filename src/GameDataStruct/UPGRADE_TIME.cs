/*
 * Tracks a timed upgrade against the wall clock, so it keeps running while game time is paused.
 */
using System;

namespace GameDataStruct
{
    /// <summary>
    /// An upgrade that runs for total seconds and ends at end_time.
    /// </summary>
    public class UPGRADE_TIME
    {
        public int total;
        public DateTime end_time;
        public bool is_started;

        public void Start(int seconds)
        {
            total = seconds;
            end_time = DateTime.Now.AddSeconds(seconds);
            is_started = true;
        }

        public void Clear()
        {
            is_started = false;
        }

        /// <summary>
        /// Rounded up and floored at 0; a value of 0 while is_started is set is what makes
        /// is_upgrade_complete true.
        /// </summary>
        public int remain { get { return is_started ? Math.Max(0, (int)Math.Ceiling((end_time - DateTime.Now).TotalSeconds)) : 0; } }
        public bool is_normal { get { return !is_started; } }
        public bool is_upgrade_complete { get { return is_started && remain == 0; } }
    }
}
