// Stand-in for the maker's PWApp application core: a program parameter (option) kept in the program's
// settings (registry, under <KeySettings>\ProgramParameter); Changed is raised when its value changes.
using System;
using PWUtil5;

namespace PWApp
{
    public class clsProgramParameter
    {
        private readonly string m_KeySettings;
        private readonly string m_Name;
        private object m_Value;

        public clsProgramParameter(string keysettings, string name, object defaultvalue)
        {
            m_KeySettings = keysettings;
            m_Name = name;
            m_Value = defaultvalue;
            ValueFromString = clsRegistry.GetRegValueString(keysettings, "ProgramParameter", "", name, defaultvalue.ToString());
        }

        public event EventHandler Changed;

        /// <summary>The value, of the type of the default value.</summary>
        public object Value
        {
            get => m_Value;
            set
            {
                if (!Equals(m_Value, value))
                {
                    m_Value = value;
                    Changed?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public string ValueFromString
        {
            get => m_Value.ToString();
            set
            {
                var type = m_Value.GetType();
                Value = type.IsEnum ? Enum.Parse(type, value) : Convert.ChangeType(value, type);
            }
        }

        public void Save()
        {
            clsRegistry.SetRegValue(m_KeySettings, "ProgramParameter", "", m_Name, ValueFromString);
        }
    }
}
