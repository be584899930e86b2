using System;
using System.Collections.Generic;

namespace GardaNix.TranslocCheck
{
    /// <summary>
    /// Times named steps: BeginRecord notes when a step starts and EndRecord tells when it ends
    /// and how long it took.
    /// </summary>
    public class EbarTimer
    {
        private Dictionary<string, DateTime> dictBegin = new Dictionary<string, DateTime>();

        public string BeginRecord(string name)
        {
            DateTime now = DateTime.Now;
            dictBegin[name] = now;
            return now.ToString();
        }

        public string EndRecord(string name)
        {
            DateTime now = DateTime.Now;
            return string.Format("{0} (elapsed {1})", now, now - dictBegin[name]);
        }
    }
}
