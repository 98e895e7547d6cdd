// Stand-in for the debugger's settings storage (UDENetLib.Storage.UDEStorage): one view's settings
// tree, kept in memory by this process instead of in the debugger's workspace.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UDENetLib.Storage
{
    public class UDEStorage : IEnumerable<string>, IDisposable
    {
        private class Node
        {
            public Dictionary<string, string> Values = new Dictionary<string, string>();
            public Dictionary<string, Node> Substorages = new Dictionary<string, Node>();
        }

        private Node m_Node;

        /// <summary>
        /// A new, empty settings tree, as the host keeps one for each view.
        /// </summary>
        public UDEStorage()
        {
            m_Node = new Node();
        }

        /// <summary>
        /// Opens the same settings tree as Other; invalid when Other is null or disposed.
        /// </summary>
        public UDEStorage(UDEStorage Other)
        {
            m_Node = Other?.m_Node;
        }

        private UDEStorage(Node Node)
        {
            m_Node = Node;
        }

        public bool IsValid => m_Node != null;

        public bool contains_key(string Key)
        {
            return m_Node.Values.ContainsKey(Key) || m_Node.Substorages.ContainsKey(Key);
        }

        public string read(string Key)
        {
            return m_Node.Values.TryGetValue(Key, out string value) ? value : null;
        }

        public bool read(string Key, bool Default)
        {
            return bool.TryParse(read(Key), out bool value) ? value : Default;
        }

        public int read(string Key, int Default)
        {
            return int.TryParse(read(Key), out int value) ? value : Default;
        }

        public void write(string Key, string Value)
        {
            m_Node.Values[Key] = Value;
        }

        public void write(string Key, bool Value)
        {
            write(Key, Value.ToString());
        }

        public void write(string Key, int Value)
        {
            write(Key, Value.ToString());
        }

        public UDEStorage this[string Key] => get_substorage(Key);

        /// <summary>
        /// Null when the substorage is missing and create is false.
        /// </summary>
        public UDEStorage get_substorage(string Key, bool create = true)
        {
            if (!m_Node.Substorages.TryGetValue(Key, out Node node))
            {
                if (!create)
                {
                    return null;
                }
                node = new Node();
                m_Node.Substorages.Add(Key, node);
            }
            return new UDEStorage(node);
        }

        /// <summary>
        /// The storage's entries: "Storage.key -= Name" removes the value or substorage Name.
        /// </summary>
        public KeyList key
        {
            get { return new KeyList(this); }
            // The removal is done by the operator; assigning the list back changes nothing.
            set { }
        }

        public class KeyList
        {
            private UDEStorage m_Owner;

            internal KeyList(UDEStorage Owner)
            {
                m_Owner = Owner;
            }

            public static KeyList operator -(KeyList Keys, string Key)
            {
                Keys.m_Owner.m_Node.Values.Remove(Key);
                Keys.m_Owner.m_Node.Substorages.Remove(Key);
                return Keys;
            }
        }

        /// <summary>
        /// Yields the keys of the values, not of the substorages.
        /// </summary>
        public IEnumerator<string> GetEnumerator()
        {
            return new List<string>(m_Node.Values.Keys).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Dispose()
        {
            m_Node = null;
        }
    }
}
