// Replacement for the RedBlackCS red-black tree library, which no registry serves: only the
// members that 003 calls. Keys are strings kept in key order by a SortedDictionary, which is
// itself a red-black tree.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace RedBlackCS
{
    public enum ApplytoAllDataOperator
    {
        Mult
    }

    public class RedBlack
    {
        private SortedDictionary<string, object> tree = new SortedDictionary<string, object>(StringComparer.Ordinal);

        public RedBlack()
        {
        }

        /// <summary>
        /// The name only labels the tree.
        /// </summary>
        public RedBlack(string name)
        {
        }

        public void Add(string key, object data)
        {
            tree.Add(key, data);
        }

        /// <summary>
        /// The data stored under key, or null when the key is absent.
        /// </summary>
        public object GetData(string key)
        {
            object data;
            return tree.TryGetValue(key, out data) ? data : null;
        }

        public void ReplaceValue(string key, object data)
        {
            tree[key] = data;
        }

        public int getCount()
        {
            return tree.Count;
        }

        /// <summary>
        /// Mult multiplies every stored value by value; the results are doubles.
        /// </summary>
        public void ApplytoAllData(double value, ApplytoAllDataOperator op)
        {
            foreach (string key in tree.Keys.ToList())
                tree[key] = Convert.ToDouble(tree[key]) * value;
        }

        /// <summary>
        /// One line per entry in key order: the key, a tab, the value.
        /// </summary>
        public void writeTOFile(string path)
        {
            StreamWriter sw = new StreamWriter(path);
            foreach (KeyValuePair<string, object> entry in tree)
                sw.WriteLine(entry.Key + "\t" + entry.Value);
            sw.Close();
        }
    }
}
