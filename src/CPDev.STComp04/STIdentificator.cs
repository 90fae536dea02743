/*
 * Base for named ST identifiers whose full name PNazwa is a dot-separated path. LNazwa reads or
 * rewrites only its last segment, and RNazwa gives the path relative to a prefix. Assign copies
 * the shared fields, and STBinder adds a Members list.
 */
using System;
using System.Windows.Forms;

namespace CPDev.STComp04
{
    public abstract class STIdentificator : CPDev.CPD_Objects.CPD_Objs
    {
        public string PNazwa;
        public CPDev.STComp05.STVarLocale MemLocCalc;

        public string Nazwa { get { return LNazwa; } }

        public string LNazwa
        {
            get
            {
                // Splitting a non-null string gives at least one element, so "a.b.c" yields "c"
                // and a name without dots is returned whole.
                string[] v_comp = PNazwa.Split('.');

                return v_comp.Length == 0 ? PNazwa : v_comp[v_comp.Length - 1];
            }

            set
            {
                // The last segment is replaced and the segments are joined again, so "a.b.c" set
                // to "x" becomes "a.b.x".
                string[] v_comp = PNazwa.Split('.');

                if (v_comp.Length == 0) PNazwa = value;
                else
                {
                    v_comp[v_comp.Length - 1] = value;
                    PNazwa = v_comp[0];
                    for (int i = 1; i < v_comp.Length; i++) PNazwa += "." + v_comp[i];
                }
            }
        }

        public string RNazwa(string CPrefix)
        {
            string[] prfx_comp = CPrefix.Split('.');
            string[] p_comp = this.PNazwa.Split('.');

            int i = 0;
            // Counts how many leading segments match the prefix, ignoring case.
            for (; i < prfx_comp.Length && i < p_comp.Length && prfx_comp[i].Equals(p_comp[i], StringComparison.CurrentCultureIgnoreCase); i++) ;

            int l = p_comp.Length - i;

            // With prefix "Lib.Pkg" and PNazwa "lib.pkg.Var", i is 2 and l is 1, giving "Var". If
            // every segment matches, for example prefix "a.b.c" with name "a.b", the full name is
            // returned.
            return l == 0 ? this.PNazwa : String.Join(".", p_comp, i, l);
        }

        public int AllocBytes;
        public STTypeCat TypeCat;
        public bool CrFrXMLSrc;
        public string PhysCodeKbd;

        public string EditorCompilerGUID;
        public string EditorSupportData;

        public string VirtualFolder;

        public bool IsCompiled;
        public string UserComment;

        public virtual string DumpData()
        {
            // This default returns a message naming the runtime type; it does not throw.
            return string.Format("Klasa '{0}' nie implementuje metody wirutalnej DumpData()", this.GetType().ToString());
        }

        public override void Assign(CPDev.CPD_Objects.CPD_Objs src, int Flags)
        {
            STIdentificator src_id = src as STIdentificator;

            // TypeCat, UserComment, EditorCompilerGUID and EditorSupportData are not copied below,
            // so the target keeps its own values.
            if (src_id == null) throw new Exception("Try to assign non STIdentificator to STIdentificator");


            this.AllocBytes = src_id.AllocBytes;
            this.CrFrXMLSrc = src_id.CrFrXMLSrc;
            this.dwNonSvdReserved = src_id.dwNonSvdReserved;
            this.dwSvdReserved = src_id.dwSvdReserved;
            this.ExtensionClass = src_id.ExtensionClass;
            this.ParentCPD_Objs = src_id.ParentCPD_Objs;
            this.PhysCodeKbd = src_id.PhysCodeKbd;
            this.PNazwa = src_id.PNazwa;
            this.IsCompiled = src_id.IsCompiled;
            this.VirtualFolder = src_id.VirtualFolder;
            this.MemLocCalc = src_id.MemLocCalc;
        }

        public virtual STIdentificator GetMember(
            String LName,
            bool LinkLevel)
        {
            // The base returns null, meaning no member is found; subclasses may override this to
            // look up their own members.
            return null;
        }
    }

    public abstract class STBinder : STIdentificator
    {
        public IdentifierList Members;

        public override void Assign(CPDev.CPD_Objects.CPD_Objs src, int Flags)
        {
            STBinder src_id = src as STBinder;

            if (src_id == null) throw new Exception("Try to assign non STBinder to STBinder");

            // The type check runs first, so the base copy only happens once the source is known to
            // be an STBinder; Members is then shared by reference.
            base.Assign(src, Flags);

            this.Members = src_id.Members;
        }
    }
}
