/*
 * Keeps application settings as name/value pairs in one static dictionary, backed by a config.ini
 * file of name=value lines in the working directory. GetValue loads the file lazily on first use.
 * SetValue rewrites the whole file after each change while AutoFlush is on. Values marked
 * non-persistent live only in memory: FlushValues skips them and the next LoadValues clears them.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace BraroTor
{
    public class AppValue
    {
        private string m_value;
        private string m_name;
        private bool m_persistent;

        public AppValue(string name, string value, bool persistent = true)
        {
            m_name = name;
            m_value = value;
            m_persistent = persistent;
        }

        public string Name
        {
            get { return m_name; }
        }

        public string Value
        {
            get { return m_value; }
            set { m_value = value; }
        }

        public bool IsPersistent
        {
            get { return m_persistent; }
        }
    }

    public class AppValues
    {
        public const string APP_VALUES_CONFIG_FILE = "config.ini";
        static Dictionary<string, AppValue> m_values;

        /// <summary>
        /// When true, every SetValue rewrites config.ini at once; set it false to batch several
        /// changes, then call FlushValues.
        /// </summary>
        static bool m_autoFlush = true;

        public static bool AutoFlush
        {
            set { m_autoFlush = value; }
            get { return m_autoFlush; }
        }

        public static void LoadValues()
        {
            if (m_values != null)
            {
                m_values.Clear();
            }
            if (File.Exists(APP_VALUES_CONFIG_FILE))
            {
                string[] lines = File.ReadAllLines(APP_VALUES_CONFIG_FILE);
                foreach (string ln in lines)
                {
                    // Lines whose trimmed text starts with # are skipped, as are lines without
                    // '='. The rest split at the first '=' only, so "path=a=b" stores key "path"
                    // with value "a=b". Keys and values are not trimmed.
                    if (!ln.Trim().StartsWith("#") && ln.Contains("="))
                    {
                        string[] s = ln.Split('=', 2);
                        // Each entry goes through SetValue, so with AutoFlush on the file is
                        // rewritten once per loaded line.
                        AppValues.SetValue(s[0], s[1]);
                    }
                }
            }
        }

        public static void FlushValues()
        {
            // Opening with append false truncates the file, so it ends up holding only the
            // persistent values.
            StreamWriter sw = new StreamWriter(APP_VALUES_CONFIG_FILE, false);
            foreach (var kvp in m_values)
            {
                if (kvp.Value.IsPersistent)
                {
                    sw.WriteLine(kvp.Key + "=" + kvp.Value.Value);
                }
            }
            sw.Flush();
            sw.Close();
        }

        public static string GetValue(string name)
        {
            if (m_values == null)
            {
                LoadValues();
            }
            if (m_values != null && m_values.ContainsKey(name))
            {
                return m_values[name].Value;
            }
            return String.Empty;
        }

        public static void SetValue(string name, string nvalue)
        {
            SetValue(name, nvalue, true);
        }

        public static void SetValue(string name, string nvalue, bool persistent)
        {
            if (m_values == null)
            {
                m_values = new Dictionary<string, AppValue>();
            }
            if (m_values.ContainsKey(name))
            {
                // An existing entry is replaced by a new AppValue, so its persistence flag also
                // takes the new value.
                m_values[name] = new AppValue(name, nvalue, persistent);
            }
            else
            {
                m_values.Add(name, new AppValue(name, nvalue, persistent));
            }
            if (AutoFlush)
            {
                FlushValues();
            }
        }
    }
}
