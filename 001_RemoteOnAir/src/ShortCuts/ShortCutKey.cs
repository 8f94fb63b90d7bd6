/*
 * Models a keyboard shortcut as a WPF key plus modifier flags with value equality, and a manager
 * that maps shortcuts to action names. The manager runs the mapped action through an action
 * provider and stores the map as XML child elements. It subscribes to the provider's rename and
 * removal events so that stored action names follow the provider; assigning ActionProvider moves
 * those subscriptions. ShortCutKey is a mutable dictionary key whose hash comes from ToString, so
 * a key must not be changed while it sits in ShortCuts.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace RemoteOnAir.ShortCuts
{
    public class ShortCutKey : ICloneable
    {
        public ShortCutKey()
		{
		}

        public ShortCutKey(Key key, ModifierKeys modKey)
		{
			m_key      = key;
			m_modifier = modKey;
		}

		
		/// <summary>
		/// Virtual key
		/// </summary>
		public Key Key
		{
			get
			{
				return m_key;
			}
			set
			{
				m_key = value;
			}
		}

		/// <summary>
		/// Modification key
		/// </summary>
		public ModifierKeys Modifier
		{
			get
			{
				return m_modifier;
			}
			set
			{
				m_modifier = value;
			}
		}

		/// <summary>
		/// Value equality on both fields; null or an object of another type gives false.
		/// </summary>
		public override bool Equals(object obj)
		{
			ShortCutKey sck = obj as ShortCutKey;

			if (sck == null)
				return false;

			if (ReferenceEquals(this, sck))
				return true;
			
			//Проверяем значения
			if (m_key == sck.m_key && m_modifier == sck.m_modifier)
				return true;

			return false;
		}

		/// <summary>
		/// Keys that are equal by Equals get the same hash. Every key with Key.None formats as ""
		/// and so shares one hash, e.g. Ctrl with no key and no key at all; Equals still tells
		/// these apart.
		/// </summary>
		public override int GetHashCode()
		{
			return ToString().GetHashCode();
		}

		/// <summary>
		/// E.g. Control|Shift with Key.S: the enum gives "Control, Shift", which becomes
		/// "Ctrl+Shift" and then "Ctrl+Shift+S". Modifiers without a key give "".
		/// </summary>
		public override string ToString()
		{
			if (m_modifier != ModifierKeys.None && m_key != Key.None)
				return m_modifier.ToString().Replace("Control", "Ctrl").Replace(", ", "+") + "+" + m_key.ToString();
			else
			if (m_modifier == ModifierKeys.None && m_key != Key.None)
				return m_key.ToString();
			else
				return "";
		}

		public static bool operator == (ShortCutKey key1, ShortCutKey key2)
		{
			if (ReferenceEquals(key1, key2))
				return true;

			//Если один из параметров null - сравнение их хэшкодов на равенство не проходит
			//(null.GetHashCode()), поэтому обрабатываем данный случай отдельно
			if (ReferenceEquals(key1, null))
				return false;

			// When key2 is null and key1 is not, Equals handles it and returns false.
			return key1.Equals(key2);
		}

		public static bool operator != (ShortCutKey key1, ShortCutKey key2)
		{
			return !(key1 == key2);
		}

		public object Clone()
		{
			// A separate instance, so editing the clone leaves a key already stored in a
			// dictionary untouched.
			return new ShortCutKey(m_key, m_modifier);
		}


		private Key m_key;
		private ModifierKeys m_modifier;
	}

    public class ShortCutMgr : Interfaces.IStorable
    {
        public ShortCutMgr()
        {
            // ShortCutMgr itself does not consult this list when loading or processing keys.
            NotAssignableKeys.Add(new ShortCutKey(Key.Delete,  ModifierKeys.None     ));
            NotAssignableKeys.Add(new ShortCutKey(Key.X,       ModifierKeys.Control  ));
            NotAssignableKeys.Add(new ShortCutKey(Key.C,       ModifierKeys.Control  ));
            NotAssignableKeys.Add(new ShortCutKey(Key.V,       ModifierKeys.Control  ));
            NotAssignableKeys.Add(new ShortCutKey(Key.A,       ModifierKeys.Control  ));
        }

        public List<ShortCutKey> NotAssignableKeys
        {
            get
            {
                return _notAssignableKeys;
            }
        }

        public Dictionary<ShortCutKey, string> ShortCuts
        {
            get
            {
                return _shortCuts;
            }
        }

        public Interfaces.IActionProvider ActionProvider
        {
            get
            {
                return _actionProvider;
            }

            // Detaches from the old provider before attaching to the new one, so assigning the
            // same provider again still leaves a single subscription.
            set
            {
                if (_actionProvider != null)
                {
                    _actionProvider.APNameChanged -= new Interfaces.OnAPNameChangedHandler(onAPNameChanged );
                    _actionProvider.APRemoved     -= new Interfaces.OnAPRemovedHandler    (OnAPRemoved      );
                }

                _actionProvider = value;

                if (_actionProvider != null)
                {
                    _actionProvider.APNameChanged += new Interfaces.OnAPNameChangedHandler(onAPNameChanged );
                    _actionProvider.APRemoved     += new Interfaces.OnAPRemovedHandler    (OnAPRemoved      );
                }
            }
        }

        /// <summary>
        /// Matches and replaces by substring: renaming "Cam" to "Camera" turns "Cam1" into
        /// "Camera1" but also "Camera2" into "Cameraera2". Keys are gathered first because changing
        /// the dictionary during its foreach throws.
        /// </summary>
        private void onAPNameChanged(string oldName, string newName)
        {
            List<ShortCutKey> lk = new List<ShortCutKey>();
            foreach (KeyValuePair<ShortCutKey,string> pair in ShortCuts)
                if (pair.Value.IndexOf(oldName) != -1)
                    lk.Add(pair.Key);
            foreach (ShortCutKey k in lk)
                ShortCuts[k] = ShortCuts[k].Replace(oldName, newName);
        }

        /// <summary>
        /// Drops every shortcut whose action merely contains name, not just exact matches; keys are
        /// gathered first for the same enumerator reason.
        /// </summary>
        private void OnAPRemoved(string name)
        {
            List<ShortCutKey> lk = new List<ShortCutKey>();
            foreach (KeyValuePair<ShortCutKey, string> pair in ShortCuts)
                if (pair.Value.IndexOf(name) != -1)
                    lk.Add(pair.Key);
            foreach (ShortCutKey k in lk)
                ShortCuts.Remove(k);
        }

        /// <summary>
        /// Привязаны ли к этой комбинации клавиш высокоуровневая функция?
        /// </summary>
        /// <returns>True - да (действие (возможно) выполнено), false - нет</returns>
        public bool processKey(ShortCutKey key)
        {
            // Returns false without calling the provider if there is no provider or the key is
            // unmapped; otherwise returns executeAction's result. A freshly built ShortCutKey
            // finds the stored entry through value equality.
            return ActionProvider != null && ShortCuts.ContainsKey(key) && ActionProvider.executeAction(ShortCuts[key]);
        }

        /// <summary>
        /// Очищает список действий, которые могут быть привязаны к горячим клавишам, от более неактуальных записей
        /// </summary>
        public void checkActionsExisting()
        {
            if (ActionProvider == null) return;

            //Запрашиваем действия, которые могли бы быть привязны к клавишам
            List<Interfaces.ActionDesc> curActions = ActionProvider.getActionsList();
            // Unlike the rename and removal handlers, this compares action names exactly.
            List<ShortCutKey>           keysToRemove = new List<ShortCutKey>();

            //Определяем ключи, которые более не актуальны
            foreach (KeyValuePair<ShortCutKey, string> shortCutPair in ShortCuts)
                if (curActions.Find(new Predicate<Interfaces.ActionDesc>(a => a.Name == shortCutPair.Value)) == null) keysToRemove.Add(shortCutPair.Key);

            //Удаляем неактуальные ключи
            keysToRemove.ForEach(sc => ShortCuts.Remove(sc));
        }

        /// <summary>
        /// Дека ассоциаций
        /// </summary>
        private Dictionary<ShortCutKey, string> _shortCuts = new Dictionary<ShortCutKey, string>();

        /// <summary>
        /// Список комбинаций, назначать которые нельзя
        /// </summary>
        private List<ShortCutKey> _notAssignableKeys = new List<ShortCutKey>();

        /// <summary>
        /// Объект, обрабатывающий действия
        /// </summary>
        private Interfaces.IActionProvider _actionProvider;

        #region IStorable family

        private static readonly string  s_shortCutName   = "Shortcut";
        private static readonly string  s_keyName        = "Key"      ;
        private static readonly string  s_actionName     = "Action"   ;
        private static readonly string  s_modifiersName  = "Modifiers";

        public bool load(System.Xml.XmlElement currElement)
        {
            // Clearing first makes a load replace the current set rather than merge into it.
            ShortCuts.Clear();
            // A project saved without a ShortcutMgr section has no shortcuts.
            if (currElement == null) return true;

            // The XPath is a bare name, so only direct Shortcut children are read.
            foreach (System.Xml.XmlElement el in currElement.SelectNodes(s_shortCutName))
            {
                ShortCutKey         k = new ShortCutKey();

                // A missing attribute gives "", so int.Parse throws; a repeated Key and Modifiers
                // pair makes Dictionary.Add throw ArgumentException.
                k.Key       = (Key)int.Parse(el.GetAttribute(s_keyName));
                k.Modifier  = (ModifierKeys)int.Parse(el.GetAttribute(s_modifiersName));
                string    action = el.GetAttribute(s_actionName);

                ShortCuts.Add(k, action);
            }

            return true;
        }

        public void save(System.Xml.XmlElement currElement, System.Xml.XmlDocument doc)
        {
            // Adds one Shortcut element per entry and leaves any existing children of currElement
            // in place.
            foreach (KeyValuePair<ShortCutKey, string> keyValuePair in ShortCuts)
            {
                System.Xml.XmlElement shcEl    = doc.CreateElement(s_shortCutName);

                shcEl.SetAttribute(s_actionName     , keyValuePair.Value                            );
                // Stored as integer enum values, e.g. Key.S as 62 and Control|Shift as 2+4=6,
                // which load casts straight back.
                shcEl.SetAttribute(s_keyName        , ((int)keyValuePair.Key.Key     ).ToString()   );
                shcEl.SetAttribute(s_modifiersName  , ((int)keyValuePair.Key.Modifier).ToString()   );

                currElement.AppendChild(shcEl);
            }
        }

        #endregion
    }
}
