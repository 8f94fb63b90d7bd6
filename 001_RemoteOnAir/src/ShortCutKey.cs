using System;
using System.Windows.Input;

namespace RemoteOnAir
{
    /// <summary>
    /// Class defines a Shortcut which can be placed on a Key
    /// </summary>
    public class ShortCutKey : ICloneable
    {
        private Key m_key;
        private ModifierKeys m_modifier;

        //constructor
        public ShortCutKey() {}
        /// <param name="key">The <see cref="Key"/> you want to place the shortcut on</param>
        /// <param name="modKey">The modifier key you want to assign to the <see cref="Key"/> (e.g. Ctrl+, Alt+, ...)</param>
        public ShortCutKey(Key key, ModifierKeys modKey)
        {
            m_key = key;
            m_modifier = modKey;
        }
        
        /// <summary>
        /// Key
        /// </summary>
        public Key Key
        {
            get { return m_key; }
            set { m_key = value; }
        }
        
        /// <summary>
        /// ModifierKey
        /// </summary>
        public ModifierKeys Modifier
        {
            get { return m_modifier; }
            set { m_modifier = value; }
        }


        //overriding equality and implementing ICloneable Interface
        #region Equality, ICloneable
        public override bool Equals(object obj)
        {
            ShortCutKey sck = obj as ShortCutKey;
            if (object.ReferenceEquals(sck, null))
            {
                return false;
            }
            if (object.ReferenceEquals(this, sck))
            {
                return true;
            }
            // Two shortcuts match only when key and modifier are both equal.
            if( m_key == sck.m_key && m_modifier == sck.m_modifier)
            {
                return true;
            }
            return false;
        }

        public override int GetHashCode()
        {
            // Hashing the display text keeps equal shortcuts on equal hashes; all shortcuts
            // without a key share the empty string's hash.
            return ToString().GetHashCode();
        }

        public override string ToString()
        {
            //check if a shortcut is defined
            if ((m_modifier != ModifierKeys.None) && (m_key != Key.None))
            {
                // The enum lists set flags separated by ", "; those become plus signs and
                // Control is shortened to Ctrl before the key name is appended.
                string key = m_modifier.ToString();
                key = key.Replace("Control", "Ctrl");
                key = key.Replace(", ", "+");
                return key + "+" + m_key.ToString();
            }
            else if ((m_modifier == ModifierKeys.None) && (m_key != Key.None))
            {
                return m_key.ToString();
            }
            // No key set, even with a modifier, shows as an empty string.
            return "";
        }

        public static bool operator ==(ShortCutKey key1, ShortCutKey key2)
        {
            if (object.ReferenceEquals(key1, key2))
            {
                return true;
            }
            // Both null was caught above, so only key1 is null here; a null key2 is left to
            // Equals.
            if(object.ReferenceEquals(key1, null))
            {
                return false;
            }
            return key1.Equals(key2);
        }

        public static bool operator !=(ShortCutKey key1, ShortCutKey key2)
        {
            return !(key1 == key2);
        }

        public object Clone()
        {
            return new ShortCutKey(m_key, m_modifier);
        }
        #endregion
    }
}
