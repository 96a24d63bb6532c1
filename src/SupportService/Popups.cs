/*
 * Popup list as read from JSON; GetActives returns those active at one shared UTC moment.
 */
using System;
using System.Collections.Generic;

namespace SupportService
{
    public class Popups
    {
        public List<Popup> popups = new List<Popup>();

        public Popup[] GetActives()
        {
            DateTime now = DateTime.UtcNow;
            return popups.FindAll(p => p.IsActive(now)).ToArray();
        }
    }
}
