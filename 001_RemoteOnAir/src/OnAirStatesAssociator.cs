/*
 * Maps one state name to another through a read-only string indexer. A name missing from the
 * dictionary raises IndexOutOfRangeException instead of returning a default. The constructor is
 * private.
 */
using System;
using System.Collections.Generic;

namespace RemoteOnAir
{
    class OnAirStatesAssociator
    {
        private Dictionary<string, string> m_onAirToRequetedStates = new Dictionary<string, string>();
        private OnAirStatesAssociator(){}

        public string this[string ind]
        {
            get
            {
                if (m_onAirToRequetedStates.ContainsKey(ind))
                {
                    return m_onAirToRequetedStates[ind];
                }
                else
                {
                    throw new IndexOutOfRangeException("There is no such state");
                }
            }
        }
    }
}
