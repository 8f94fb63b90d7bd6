/*
 * Pairs a ShortCutKey with an ActionDesc; both can be replaced after construction.
 */
using System.Windows.Input;
using RemoteOnAir.ShortCuts;

namespace RemoteOnAir
{
    public class ShortCutDesc
    {
        public ShortCutDesc(ShortCutKey key, Interfaces.ActionDesc desc)
        {
            m_key = key;
            m_actionDesc = desc;
        }

        private ShortCutKey m_key;
        private Interfaces.ActionDesc m_actionDesc;

        public ShortCutKey Key
        {
            get { return m_key; }
            set { m_key = value; }
        }

        /// <summary>
        /// Recomputed on each read from the current Key, so it follows Key changes.
        /// </summary>
        public string ShortCutString
        {
            get { return m_key.ToString(); }
        }

        public Interfaces.ActionDesc ActionDesc
        {
            get { return m_actionDesc; }
            set { m_actionDesc = value; }
        }
    }
}
