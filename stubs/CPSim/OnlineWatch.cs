// Stand-in for the CPSim simulator's online monitor: the variables of a compiled project's .dcp with the values the VM starts with.
using System.Collections.Generic;
using System.Xml;

namespace CPDev.ProcDCP
{
    public class Variable
    {
        public string Name;
        public string Type;
        public int Address;
        public string DisplayValue;
    }

    public class VariableList : List<Variable>
    {
        public Variable FindByName(string name, bool ignoreCase)
        {
            return Find(v => string.Compare(v.Name, name, ignoreCase) == 0);
        }
    }
}

namespace CPSim
{
    public class OnlineWatch
    {
        public readonly CPDev.ProcDCP.VariableList OnlineVariables = new CPDev.ProcDCP.VariableList();

        /// <summary>Reads the global variables (TARGET/GLOBAL/VAR) of a .dcp file; each shows its initial value or the zero of its type.</summary>
        public OnlineWatch(string dcpFile)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(dcpFile);
            foreach (XmlElement v in doc.DocumentElement.SelectNodes("TARGET/GLOBAL/VAR"))
            {
                string type = v.GetAttribute("PType");
                string init = v.GetAttribute("InitValue");
                int addr;
                int.TryParse(v.GetAttribute("Addr"), System.Globalization.NumberStyles.HexNumber, null, out addr);
                OnlineVariables.Add(new CPDev.ProcDCP.Variable
                {
                    Name = v.GetAttribute("LName"),
                    Type = type,
                    Address = addr,
                    DisplayValue = init.Length > 0 ? init : type.EndsWith("BOOL") ? "FALSE" : type.EndsWith("STRING") ? "''" : "0"
                });
            }
        }
    }
}
