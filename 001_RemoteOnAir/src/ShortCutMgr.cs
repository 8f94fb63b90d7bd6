/*
 * Maps key-plus-modifier shortcuts to action names and runs them through an IActionProvider.
 * processKey looks up a pressed ShortCutKey in the map and asks the provider to execute the mapped
 * action by name. Assigning ActionProvider moves the rename and removal handlers from the old
 * provider to the new one, and those handlers rewrite or drop entries so the map follows the
 * provider's actions; checkActionsExisting prunes the map against the provider's current list.
 * load and save read and write the map as Shortcut XML elements with numeric key and modifier
 * attributes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace RemoteOnAir
{
    public class ShortCutMgr : IStorable
    {       
        /// <summary>
        /// Filled by the constructor with Delete and Ctrl+X, C, V and A; processKey does not
        /// consult it.
        /// </summary>
        private List<ShortCutKey> m_notAssignableKeyLst = new List<ShortCutKey>();
        private Dictionary<ShortCutKey, string> m_shortCutMap = new Dictionary<ShortCutKey, string>();
        public List<ShortCutKey> NotAssignableKeyLst
        {
            get { return m_notAssignableKeyLst; }
        }

        public Dictionary<ShortCutKey, string> ShortCutMap
        {
            get { return m_shortCutMap; }
        }

        IActionProvider m_actionProvider;
        public IActionProvider ActionProvider
        {
            get { return m_actionProvider; }
            // Handlers come off the old provider before the swap, so a replaced provider no longer
            // edits this map; null is accepted and leaves the manager unsubscribed.
            set
            {
                if (m_actionProvider != null)
                {
                    m_actionProvider.OnAPNameChanged -= onAPNameChanged;
                    m_actionProvider.OnAPRemoved -= OnAPRemoved;
                }
                m_actionProvider = value;
                if (m_actionProvider != null)
                {
                    m_actionProvider.OnAPNameChanged += onAPNameChanged;
                    m_actionProvider.OnAPRemoved += OnAPRemoved;
                }
            }
        }


        public ShortCutMgr()
        {
            m_notAssignableKeyLst.Add(new ShortCutKey(Key.Delete, ModifierKeys.None));
            m_notAssignableKeyLst.Add(new ShortCutKey(Key.X, ModifierKeys.Control));
            m_notAssignableKeyLst.Add(new ShortCutKey(Key.C, ModifierKeys.Control));
            m_notAssignableKeyLst.Add(new ShortCutKey(Key.V, ModifierKeys.Control));
            m_notAssignableKeyLst.Add(new ShortCutKey(Key.A, ModifierKeys.Control));
        }

        /// <summary>
        /// Returns false with no provider or an unmapped key; otherwise it returns whatever
        /// executeAction reports.
        /// </summary>
        public bool processKey(ShortCutKey key)
        {
            if (m_actionProvider == null)
            {
                return false;
            }
            if (m_shortCutMap.ContainsKey(key))
            {
                return m_actionProvider.executeAction(m_shortCutMap[key]);
            }
            return false;
            
        }

        /// <summary>
        /// Matching is by substring, so every action string containing oldName is rewritten:
        /// renaming Play to Run turns PlayAll into RunAll. Keys are gathered first and the map is
        /// changed in a second loop, so the dictionary is not modified while it is being
        /// enumerated.
        /// </summary>
        private void onAPNameChanged(string oldName, string newName)
        {
            List<ShortCutKey> keyLst = new List<ShortCutKey>();
            foreach (KeyValuePair<ShortCutKey, string> kvp in m_shortCutMap)
            {
                if (kvp.Value.IndexOf(oldName) != -1)
                {
                    keyLst.Add(kvp.Key);
                }
            }
            foreach (ShortCutKey key in keyLst)
            {
                m_shortCutMap[key] = m_shortCutMap[key].Replace(oldName, newName);
            }
        }

        /// <summary>
        /// Drops every shortcut whose action contains the removed name, again by substring, using
        /// the same two-pass pattern.
        /// </summary>
        private void OnAPRemoved(string name)
        {
            List<ShortCutKey> keyLst = new List<ShortCutKey>();
            foreach (KeyValuePair<ShortCutKey, string> kvp in m_shortCutMap)
            {
                if (kvp.Value.IndexOf(name) != -1)
                {
                    keyLst.Add(kvp.Key);
                }
            }
            foreach (ShortCutKey key in keyLst)
            {
                m_shortCutMap.Remove(key);
            }
        }

        /// <summary>
        /// Unlike the event handlers, this compares whole names, so a shortcut survives only if
        /// some ActionDesc.Name equals its action exactly.
        /// </summary>
        public void checkActionsExisting()
        {
            if (m_actionProvider == null)
            {
                return;
            }
            List<ActionDesc> actLst = m_actionProvider.getActionsList();
            List<ShortCutKey> keyLst = new List<ShortCutKey>();
            bool isExist;
            foreach (KeyValuePair<ShortCutKey, string> kvp in m_shortCutMap)
            {
                isExist = false;
                foreach (ActionDesc desc in actLst)
                {
                    if (desc.Name == kvp.Value)
                    {
                        isExist = true;
                        break;
                    }
                }
                if (!isExist)
                {
                    keyLst.Add(kvp.Key);
                }
            }
            foreach (ShortCutKey key in keyLst)
            {
                m_shortCutMap.Remove(key);
            }
        }


        #region IStorable Members

        /// <summary>
        /// Replaces the map: it is cleared first, then each Shortcut child adds one entry.
        /// int.Parse throws on a non-numeric Key or Modifiers attribute and Dictionary.Add throws
        /// on a repeated key, either leaving the entries read so far in place; otherwise it returns
        /// true.
        /// </summary>
        public bool load(System.Xml.XmlElement currElement)
        {
            m_shortCutMap.Clear();
            System.Xml.XmlNodeList nodeList = currElement.SelectNodes("Shortcut");
            ShortCutKey key;
            string action;
            foreach (System.Xml.XmlElement el in nodeList)
            {
                key = new ShortCutKey();
                key.Key = (Key)int.Parse(el.GetAttribute("Key"));
                key.Modifier = (ModifierKeys)int.Parse(el.GetAttribute("Modifiers"));
                action = el.GetAttribute("Action");
                m_shortCutMap.Add(key, action);
            }
            return true;
        }

        /// <summary>
        /// Writes the form load reads, enum values as integers plus the action name; elements are
        /// appended to currElement, which is not cleared first.
        /// </summary>
        public void save(System.Xml.XmlElement currElement, System.Xml.XmlDocument doc)
        {
            System.Xml.XmlElement el;
            int key;
            int mod;
            foreach (KeyValuePair<ShortCutKey, string> kvp in m_shortCutMap)
            {
                el = doc.CreateElement("Shortcut");
                el.SetAttribute("Action", kvp.Value);
                key = (int)kvp.Key.Key;
                mod = (int)kvp.Key.Modifier;
                el.SetAttribute("Key", key.ToString());
                el.SetAttribute("Modifiers", mod.ToString());
                currElement.AppendChild(el);
            }
        }

        #endregion
    }
}
