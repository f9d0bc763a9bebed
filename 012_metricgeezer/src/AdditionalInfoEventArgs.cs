/*
 * Carries an initially empty dictionary that ApplyInfo handlers fill with extra properties to
 * merge into each outgoing event.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace metric_geezer
{
    public class AdditionalInfoEventArgs : EventArgs
    {
        public Dictionary<string, object> Info { get; private set; }

        public AdditionalInfoEventArgs()
        {
            Info = new Dictionary<string, object>();
        }
    }
}
