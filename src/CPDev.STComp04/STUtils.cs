using System;
using System.Collections.Generic;
using CPDev.STComp04;
using System.Windows.Forms;
using System.Globalization;
using System.Text;
using CPDev.CPD_Objects;
using System.Xml;

namespace CPDev.STComp04
{
    /// <summary>
    /// Static helpers shared by the compiler: type category names, ST number formatting, hex text,
    /// dotted-name handling and small list and string utilities.
    /// </summary>
    public static class STUtils
    {
        /// <summary>
        /// Created on the first call to getSTDecimalFormatter and returned to every later caller,
        /// so changes made through one caller are seen by all.
        /// </summary>
        private static NumberFormatInfo fnfiSTUniv;
        
        /// <summary>
        /// Any category not listed here falls through to the default message.
        /// </summary>
        public static string STTypeCatToString(this STTypeCat t) {
          switch (t) {
            case STTypeCat.tcAliasType: return CPDevShared.msg_c229;
            case STTypeCat.tcArrayType: return CPDevShared.msg_c230;
            case STTypeCat.tcBuildInType: return CPDevShared.msg_c231;
            case STTypeCat.tcEnumType: return CPDevShared.msg_c232;
            case STTypeCat.tcStringType: return CPDevShared.msg_c233;
            case STTypeCat.tcStructType: return CPDevShared.msg_c234;
            case STTypeCat.tcUserFunction: return CPDevShared.msg_c226;
            case STTypeCat.tcVariable: return CPDevShared.msg_c209;
            case STTypeCat.tcFunctionBlock: return CPDevShared.msg_c145;
            case STTypeCat.tcSysProc: return CPDevShared.msg_c235;
            case STTypeCat.tcBuildInFunction: return CPDevShared.msg_c236;
            case STTypeCat.tcProgram: return CPDevShared.msg_c146;
            case STTypeCat.tcTask: return CPDevShared.msg_c227;
            case STTypeCat.tcPackage: return CPDevShared.msg_c228;
            default: return CPDevShared.msg_c237;
          };
        }
                
        //Returns formated Number Format Information 
        //Format is NOT internationalized it is FIXED for ST language
        public static NumberFormatInfo getSTDecimalFormatter()
        {
          if (fnfiSTUniv==null)
          {
            // A new NumberFormatInfo starts from culture-independent defaults, so the decimal
            // separator stays '.' whatever the machine's culture is.
            fnfiSTUniv = new NumberFormatInfo();
            fnfiSTUniv.NumberGroupSeparator ="_";
            // Applies to the "N" format, e.g. 1234.5 becomes "1_234.5000000".
            fnfiSTUniv.NumberDecimalDigits=7;
          }  
          return fnfiSTUniv;
        }
        
        /// <summary>
        /// Linear search that stops at the first match. An empty array gives false. tab must not
        /// hold null entries, because Equals is called on each entry.
        /// </summary>
        public static bool IsInStringArray(string tok, string[] tab, StringComparison method)
        {
            bool ret = false;
            int i = 0;
            while ((i < tab.Length) && (!ret))
            {
                if (tab[i].Equals(tok, method))
                {
                    ret = true;
                }
                else
                    i++;
            }
            return ret;
        }
        /// <summary>
        /// Converts PLC number 0..15 to its text representation
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        public static char HexChar(int i)
        {
            // Any value outside 0..15, e.g. 16 or -1, returns a space instead of a digit.
            char iRet = ' ';//used as a default value
            if ((i >= 0) && (i <= 15))
                iRet = "0123456789ABCDEF"[i];
            return iRet;
        }
        //Converts integer number into hex string,
        //val - source integer value
        //size - resulting string will be size wide (filled with leading '0' if necessary)
        public static string IntToHex(int val, int size)
        {
            StringBuilder res = new StringBuilder(16);
            // A negative value prints in two's complement, e.g. -1 gives "FFFFFFFF".
            res.AppendFormat("{0:X}",val);
            
            // Padding only lengthens the text and never cuts it: (255, 4) gives "00FF", but
            // (0x12345, 2) gives "12345".
            while (res.Length < size)
            {
              res.Insert(0,'0');
            }
            return res.ToString();
        }
        
        /// <summary>
        /// With LEorder, bytes are written least significant first as two digits each, and zero
        /// padding goes on the right: (0x1234, 6) gives "341200". A value of 0 gives only the
        /// padding.
        /// </summary>
        public static string IntToHexEx(int val, int size, bool LEorder)
        {
            if (LEorder){
              StringBuilder res = new StringBuilder();
              while (val!=0){
                res.AppendFormat("{0:X02}",val&0xFF);
                // The unsigned shift ends the loop after four bytes for negative values too: -1
                // gives "FFFFFFFF".
                val = (int)((uint)val >> 8);
              }
              while(res.Length<size){
                res.Append('0');
              }
              return res.ToString();
            }else{
              return IntToHex(val, size);  
            }  
        }
        //Returns only prefix names for name
        //EG if this is callet with Production.MainRoom.LedBlink1 
        //the result will be Production.MainRoom
        public static string GetPrefixForName(string ItemName)
        {
            // Every segment except the last is joined back, e.g. "A.B" gives "A".
            string[] NamePath = ItemName.Split(new char[] { '.' });
            string NewPrefix = "";
            if (NamePath.Length>0)
            {
                NewPrefix = NamePath[0];
                for (int j = 1; j < NamePath.Length-1; j++)
                {
                    NewPrefix = String.Format("{0}.{1}",NewPrefix,NamePath[j]);
                }
            }
            return NewPrefix;
        }

        
        //Tests if one of the tokens in array is in place of scantok
        public static bool IsInTTArray(STTokenType[] tokArr, STTokenType scantok)
        {
            foreach (STTokenType stt in tokArr)
            {
                if (scantok == stt)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Replaces the trailing segments of the dotted name PNazwa with
        /// the trailing segments of the dotted name RNazwa, segment by segment from the end
        /// </summary>
        /// <param name="PNazwa"></param>
        /// <param name="RNazwa"></param>
        /// <returns></returns>
        public static string ReplaceVarName(string PNazwa, string RNazwa)
        {
            // The result always has as many segments as PNazwa: ("P.Q.R", "X.Y") gives "P.X.Y",
            // and ("A", "X.Y") gives "Y".
            string[] PNamePath = PNazwa.Split(new char[] { '.' });
            string[] RNamePath = RNazwa.Split(new char[] { '.' });
            for (int i = PNamePath.Length - 1, j = RNamePath.Length - 1; (i >= 0) && (j >= 0); i--, j--)
            {
                PNamePath[i] = RNamePath[j];
            }
            return String.Join(".", PNamePath);
        }
        
        /// <summary>
        /// Makes dst(destination) list identical with src(source) list
        /// elements of src are copied to dst 
        /// </summary>
        /// <param name="dst">list in wich elements are replaced</param>
        /// <param name="src">list with master data</param>
        //Note: this function is similar behavor to Linq .ToList<type>() methods
        public static void AssignLists(System.Collections.IList dst, System.Collections.IList src)
        {
            // dst is cleared before copying, so dst and src must be different lists. If they are
            // the same list, the result is empty.
            dst.Clear();
            foreach (Object o in src)
            {
                dst.Add(o);
            }
        }
        /// <summary>
        /// Concatetaetas all argument tokens exluding empty tokens
        /// Should be used insted StrMerge
        /// </summary>
        /// <param name="IdentName"></param>
        /// <returns></returns>
        public static String StrMergeNotNull(params string[] IdentName)
        {
            // Null and empty arguments are skipped and no separator is added: ("A", null, "", "B")
            // gives "AB".
            StringBuilder NewName=new StringBuilder();
            for (int i = 0; i < IdentName.Length; i++)
            {
                string strName = IdentName[i];
                if (!String.IsNullOrEmpty(strName))
                {
                    NewName.Append(strName);
                }

            }
           return NewName.ToString();
        }

        /// <summary>
        /// Increases number at the end of the identificator increased name is returned
        /// </summary>
        /// <param name="IdentNazwa"></param>
        /// <returns></returns>
        public static string IncreaseItemNumber(string IdentNazwa)
        {
            //Lets divide name to token number and prefix
            char[] arr = IdentNazwa.ToCharArray();
            // Reads the trailing digit run from the right: "Port123" gives 123 and the result is
            // "Port124". "Port" gives "Port1", "Port9" gives "Port10", and "Port007" gives
            // "Port8".
            int no = arr.Length - 1;
            int iPrefix = 0;
            //we will need this to calculate such number
            // like  Port123 will translate to iPrefix=123
            int ile = 1;
            while ((no >= 0) && (no < arr.Length) && Char.IsDigit(arr[no]))
            {
                iPrefix += (arr[no] - '0') * ile;
                ile *= 10;
                no--;

            }
            iPrefix++;
            // Moves no back to the first digit, or to the string length when there are no digits,
            // so Substring keeps only the text before the number. An empty name gives "1".
            no++;
            
            return String.Format("{0}{1}", IdentNazwa.Substring(0, no), iPrefix);

        }

        //this methods translates object names produced previously by custom compiler only 
        //must be used only if dealing with objects created by STComp05
        public static string FromSTComp05TypeCompability(this String NewName)
        {
            // The first segment is dropped only if it contains '$' and more segments follow:
            // "$DEFAULT.INT" gives "INT", while "Lib.X" and "$X" stay as they are.
            string[] Sgmts = NewName.Split('.');
            //if normal name in plc1131 (TypeName.ObjName)than return as is
            if ((Sgmts.Length>1)&&(Sgmts[0].IndexOf('$')!=-1)) 
            {
                return String.Join(".", Sgmts, 1,Sgmts.Length-1);//return clean name withouth type part
            }
            return NewName;
        }
        /// <summary>
        /// This functions works only if comment is immediatelly specified after current node
        /// </summary>
        /// <param name="iter"></param>
        /// <returns></returns>
        public static string GetCommentValue(this XmlElement iter)
        {
          // Only a COMMENT child element is looked at. null is returned when it is absent.
          XmlNode CommentNode = iter.SelectSingleNode("./COMMENT");
          if (CommentNode == null)
              return null;
          return CPDev.CPD_Objects.CPD_Objs.ExtractTextContentEx(CommentNode);
        }
        public static string ExtractTextContentEx(this XmlNode xnod) { return CPD_Objs.ExtractTextContentEx(xnod); }
        public static string DateTimeToString(DateTime dt) { return STComp05.STUtils.DateTimeToString(dt); }
        public static string IntValToVerStrig(int v) { return string.Format("{0}.{1}.{2}.{3}", (v >> 24) & 0xFF, (v >> 16) & 0xFF, (v >> 8) & 0xFF, v & 0xFF); }
        /// <summary>
        /// Program gives 1, user function 2, function block 3, and any other category -1.
        /// </summary>
        public static int ClassToIntNum(STIdentificator CreatedItem)
        {
          switch (CreatedItem.TypeCat){
              case STTypeCat.tcUserFunction: return 2;
              case STTypeCat.tcFunctionBlock: return 3;
              case STTypeCat.tcProgram: return 1;   
          }
          return -1;
        }
    }
}
