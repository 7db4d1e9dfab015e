/*
 * Holds named boolean flags for tutorial progress and lets callers subscribe, by key, to changes
 * of one flag. Both dictionaries are created lazily on the first set or subscribe, so a read
 * before any write returns false. Every method ignores null or empty keys, and Dispose drops both
 * dictionaries, clearing all values and listeners.
 */
using System;
using System.Collections.Generic;

namespace ELLEDEX.DungeonSystem
{
    public class TutorialProgressionVariables : IDisposable
    {
        private Dictionary<string, bool> m_dictBoolVariables;
        private Dictionary<string, Action<bool>> m_dictValueChangedCallbacks;

        public void Dispose()
        {
            m_dictValueChangedCallbacks = null;
            m_dictBoolVariables = null;
        }

        public bool bGetValue(string _strKey)
        {
            if (string.IsNullOrEmpty(_strKey))
            {
                return false;
            }

            if (m_dictBoolVariables == null)
            {
                return false;
            }

            // A missing key reads as false, the same as a stored false.
            return m_dictBoolVariables.TryGetValue(_strKey, out var bReturnValue) && bReturnValue;
        }

        public void SetValue(string _strKey, bool _bValue)
        {
            if (string.IsNullOrEmpty(_strKey))
            {
                return;
            }

            if (m_dictBoolVariables == null)
            {
                m_dictBoolVariables = new Dictionary<string, bool>();
            }

            m_dictBoolVariables[_strKey] = _bValue;

            // Listeners fire on every set, even when the value is unchanged, and they receive the
            // new value.
            if (m_dictValueChangedCallbacks != null &&
                m_dictValueChangedCallbacks.TryGetValue(_strKey, out var onValueChangedCallback))
            {
                onValueChangedCallback?.Invoke(_bValue);
            }
        }

        public void AddValueChangedListener(string _strKey, Action<bool> _callback)
        {
            if (string.IsNullOrEmpty(_strKey))
            {
                return;
            }

            if (m_dictValueChangedCallbacks == null)
            {
                m_dictValueChangedCallbacks = new Dictionary<string, Action<bool>>();
            }

            // Delegates combine, so adding the same callback twice makes it run twice per change.
            if (m_dictValueChangedCallbacks.TryGetValue(_strKey, out var action))
            {
                action += _callback;
                m_dictValueChangedCallbacks[_strKey] = action;
            }
            else
            {
                m_dictValueChangedCallbacks[_strKey] = _callback;
            }
        }

        public void RemoveValueChangedListener(string _strKey, Action<bool> _callback)
        {
            if (string.IsNullOrEmpty(_strKey))
            {
                return;
            }

            if (m_dictValueChangedCallbacks == null)
            {
                return;
            }

            if (!m_dictValueChangedCallbacks.TryGetValue(_strKey, out var action))
            {
                return;
            }

            // Removing the last callback leaves a null entry, which the null-conditional invoke in
            // SetValue skips.
            action -= _callback;
            m_dictValueChangedCallbacks[_strKey] = action;
        }
    }
}
