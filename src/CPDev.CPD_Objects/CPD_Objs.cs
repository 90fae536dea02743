using System;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Text;
using System.IO;

using CPDev.Public;
using CPDev.STComp05;
using STTypeCat = CPDev.STComp04.STTypeCat;

namespace CPDev.CPD_Objects
{
  /// <summary>
  /// This is a base class for all kinds of objects in the configuration hierarchy.
  /// </summary>
  public abstract partial class CPD_Objs : ICPD_Objs
  {
#region Constructors
#endregion

#region Interface

#pragma warning disable CA2211, CA1051
    /// <summary>
    /// A copy of the same variable as in the Document's Header !
    /// </summary>
    public uint dwNonSvdReserved = 0;
    /// <summary>
    /// A copy of the same variable as in the Document's Header !
    /// </summary>
    public uint dwSvdReserved = 0;
    /// <summary>
    /// Reference to a dedicated module, containing custom properties and assigned to this item.
    /// </summary>
    public Object ExtensionClass;
    /// <summary>
    /// Parent reference is configurable, to be able to point various existing objs relations.
    /// </summary>
    public CPD_Objs ParentCPD_Objs;
    /// <summary>
    /// ST language number.  (see STComp01.LngA_, LngB_, etc.)
    /// </summary>
    public int DefinedSourceLanguage = 0;
    /// <summary>
    /// Node can be used Disabled. 
    /// </summary>
    public bool DisabledItem;
    
    /// <summary>
    /// Class ids double as icon selectors. GetKeyIconForNode and SetIconsForItem map the negated id
    /// of a program, variable, function, function block, structure, array or string type to its
    /// greyed icon, so every id must stay positive and distinct.
    /// </summary>
    public const int clsid_Document     = 1;
    public const int clsid_Task         = 2;
    public const int clsid_Program      = 3;
    public const int clsid_FunctionBlock = 4;
    public const int clsid_Function     = 5;
    public const int clsid_Variable     = 6;
    /// <summary>
    /// Like Function, Function Block and Structure, Class Types.
    /// </summary>
    public const int clsid_Type         = 7;
    public const int clsid_Directory    = 8;
    public const int clsid_ListContent  = 9;
    public const int clsid_Library      = 10;
    public const int clsid_BlockIn      = 11;
    public const int clsid_BlockOut     = 12;
    public const int clsid_BlockInOut   = 13;
    
    /// <summary>
    /// Ids 14 to 18 have icons only in GetKeyIconForNode. SetIconsForItem sends them to its default
    /// branch, which clears the list item's image index.
    /// </summary>
    public const int clsid_VariableType = 14;
    public const int clsid_VariablePhysAddress  = 15;
    public const int clsid_VariableUserAddress  = 16;
    public const int clsid_VariableUserComment  = 17;
    public const int clsid_VariableDecimalAddress = 18;
    
    public const int clsid_StructureType = 19;
    public const int clsid_ArrayType = 20;
    public const int clsid_StringType = 21;

#pragma warning restore CA2211, CA1051

    /// <summary>
    /// Copy Constructor, performs a copy of all object data.
    /// </summary>
    public abstract void Assign(CPD_Objs src, int Flags);

    // simply accessors, an incapsulation in case if it's necessary to hide/control change of the backup relation.
    public CPD_Objs GetParentCPD_Object()
    {
      return ParentCPD_Objs;
    }

    // simply accessors, an incapsulation in case if it's necessary to hide/control change of the backup relation.
    public void SetParentCPD_Object(CPD_Objs nwParent)
    {
      ParentCPD_Objs = nwParent;
    }
    
    /// <summary>
    /// The base yields an empty declaration. Only types that contribute ST source override this.
    /// </summary>
    public virtual string CreateSTDeclaration()
    {
      return String.Empty;
    }
    
    /// <summary>
    /// Zero matches no case in GetKeyIconForNode, so an object that keeps this default is shown
    /// without an icon.
    /// </summary>
    public virtual int ReturnClassID()
    {
      return 0;
    }

    /// <summary>
    /// A null menu means the tree node gets no context menu.
    /// </summary>
    public virtual ContextMenuStrip ReturnPopupMenu()
    {
      return null;
    }
    
    /// <summary>
    /// Populates public properties of itself with values supplied by XmlElement.
    /// Flags are the same that BeUnhideParameters has.
    /// </summary>
    /// <returns>false when xml element contents is invalid, true on success</returns>
    public virtual bool GetDataFromXmlSrc(XmlDocument doc, XmlElement elm, int Flags)
    {
      // The base rejects every element. An override must return true for the elements it accepts,
      // or callers treat the data as invalid.
      return false;
    }
    
    /// <summary>
    /// Returns XmlElement containing an XML representation of this object.
    /// Caller must take care of appending this element at some place, like in another XmlNode.  
    /// </summary>
    public virtual XmlElement SetDataToXmlSrc(XmlDocument doc, XmlElement parent)
    {
      // The base produces no element, so callers that append the result must handle null.
      return null;
    }
    
    /// <summary>
    /// Leaf objects have no child nodes to build, so the base does nothing for both create and
    /// update.
    /// </summary>
    public virtual void UpdateNodes(TreeNodeCollection Kolekcja, TreeNode Parent, bool IsUpdate)
    {
      // default behaviour for primitive objects - ignore
    }
    
    public virtual DialogResult ShowPropPage(Form parent)
    {
      // None tells the caller that no page was shown, which is distinct from both OK and Cancel.
      return DialogResult.None;
    }

#region Utilities

    /// <summary>
    /// Sets icons in the property of TreeNode ImageKey and/or ImageIndex, for currently specified item.
    /// </summary>
    /// <param name="node">TreeNode to set icons to</param>
    /// <param name="IconSet">Determines which icons should be set</param>
    public static void SetIconsForNode(TreeNode node, int IconSet)
    {
      string bitmap = GetKeyIconForNode(IconSet);
      // A negative IconSet marks a disabled item. The text turns grey even when no greyed bitmap
      // exists for that id, and an id of zero or more resets the colour to the default.
      node.ForeColor = IconSet < 0 ? System.Drawing.SystemColors.GrayText : System.Drawing.Color.Empty;
      if (bitmap == null)
      {
        // With no key, both indices are set to -1 so the node shows no image instead of keeping
        // the previous one.
        node.SelectedImageIndex = node.ImageIndex = -1;
      }
      else
      {
        node.SelectedImageKey = node.ImageKey = bitmap;
      }
    }
    
    /// <summary>
    /// Returns a string key to ImageList that's related to specified item's type.
    /// </summary>
    /// <returns>string with icon filename</returns>
    public static string GetKeyIconForNode(int IconSet)
    {
      // Only ids that have a bitmap are listed. Everything else returns null, including 0 and
      // negated ids with no greyed icon.
      switch(IconSet)
      {
        case clsid_Document: return "CPD_Doc.bmp";
        case clsid_Directory: return "Katalog.ico";
        case clsid_Task: return "cptask.bmp";
        case clsid_Program: return "cpprog.bmp";
        case -clsid_Program: return "cpprog_dis2.bmp";
        case clsid_Variable: return "cpvar.bmp";
        case -clsid_Variable: return "cpvar_dis2.bmp";
        case clsid_Function: return "cpfun.bmp";
        case -clsid_Function: return "cpfun_dis2.bmp";
        case clsid_FunctionBlock: return "cpfblk.bmp";
        case -clsid_FunctionBlock: return "cpfblk_dis2.bmp";
        case clsid_Library: return "cplibs.bmp";
        case clsid_BlockIn: return "cpvin.bmp";
        case clsid_BlockOut: return "cpvout.bmp";
        case clsid_BlockInOut: return "cpvinout.bmp";
        case clsid_VariableType: return "TypeTree.bmp";
        case clsid_VariablePhysAddress: return "PhysAddres.bmp";
        case clsid_VariableUserAddress: return "UserAddres.bmp";
        case clsid_VariableUserComment: return "UserComment.bmp";
        case clsid_VariableDecimalAddress: return "DecimalAdress.bmp";
        case clsid_Type: return "TypeTree.bmp";
        case clsid_StructureType: return "cpstru.bmp";
        case -clsid_StructureType: return "cpstru_dis.bmp";
        case clsid_ArrayType: return "cparr.bmp";
        case -clsid_ArrayType: return "cparr_dis.bmp";
        case clsid_StringType: return "cpstrng.bmp";
        case -clsid_StringType: return "cpstrng_dis.bmp";
      }
      return null;
    }
    
    /// <summary>
    /// The base accepts any name. Only containers that own a namespace override this.
    /// </summary>
    public virtual bool IsUniqueIdentifier(string qUid, CPD_Objs skipIdent)
    {
      return true;
    }

    public static String ExtractTextContent(XmlElement xel)
    {
      // Only direct text and CDATA children are joined. Text inside nested elements, comments and
      // whitespace nodes is skipped, unlike InnerText. Example: <A>x<![CDATA[y]]><B>z</B></A>
      // yields "xy". An element with no children yields an empty string.
      StringBuilder sb = new StringBuilder();

      foreach (XmlNode child in xel.ChildNodes)
      {
        XmlCDataSection cdataS = child as XmlCDataSection;
        if (cdataS != null)
        {
          sb.Append(cdataS.Data);
          continue;
        }

        XmlText xtext = child as XmlText;
        if (xtext != null)
        {
          sb.Append(xtext.Value);
        }
      }
      
      return sb.ToString();
    }
    
    public static String ExtractTextContentEx(XmlNode xnod)
    {
      // A null node or a non-element node gives an empty string, so the result of an optional
      // SelectSingleNode can be passed in directly.
      XmlElement xel = xnod as XmlElement;
      if(xel == null) return String.Empty;
      
      return ExtractTextContent(xel);
    }

    /// <summary>
    /// Sets icons in the property of ListViewItem ImageKey and/or ImageIndex, for currently specified item.
    /// </summary>
    public static void SetIconsForItem(ListViewItem ListItem, int IconSet)
    {
      switch(IconSet)
      {
        // These keys must stay in step with GetKeyIconForNode. Any id not listed clears the image
        // index instead of leaving the previous icon.
        case clsid_Document: ListItem.ImageKey = "CPD_Doc.bmp"; break;
        case clsid_Directory: ListItem.ImageKey = "Katalog.ico"; break;
        case clsid_Task: ListItem.ImageKey = "cptask.bmp"; break;
        case clsid_Program: ListItem.ImageKey = "cpprog.bmp"; break;
        case -clsid_Program: ListItem.ImageKey = "cpprog_dis2.bmp"; break;
        case clsid_Variable: ListItem.ImageKey = "cpvar.bmp"; break;
        case -clsid_Variable: ListItem.ImageKey = "cpvar_dis2.bmp"; break;
        case clsid_Function: ListItem.ImageKey = "cpfun.bmp"; break;
        case -clsid_Function: ListItem.ImageKey = "cpfun_dis2.bmp"; break;
        case clsid_FunctionBlock: ListItem.ImageKey = "cpfblk.bmp"; break;
        case -clsid_FunctionBlock: ListItem.ImageKey = "cpfblk_dis2.bmp"; break;
        case clsid_Library: ListItem.ImageKey = "cplibs.bmp"; break;
        case clsid_BlockIn: ListItem.ImageKey = "cpvin.bmp"; break;
        case clsid_BlockOut: ListItem.ImageKey = "cpvout.bmp"; break;
        case clsid_BlockInOut: ListItem.ImageKey = "cpvinout.bmp"; break;
        case clsid_Type: ListItem.ImageKey = "TypeTree.bmp"; break;
        case clsid_StructureType: ListItem.ImageKey = "cpstru.bmp"; break;
        case -clsid_StructureType: ListItem.ImageKey = "cpstru_dis.bmp"; break;
        case clsid_ArrayType: ListItem.ImageKey = "cparr.bmp"; break;
        case -clsid_ArrayType: ListItem.ImageKey = "cparr_dis.bmp"; break;
        case clsid_StringType: ListItem.ImageKey = "cpstrng.bmp"; break;
        case -clsid_StringType: ListItem.ImageKey = "cpstrng_dis.bmp"; break;
        default: ListItem.ImageIndex = -1; break;
      }
    }

    /// <summary>
    /// True if any bit of RBit is set in FVal. Example: FVal 5 (binary 101) and RBit 6 (binary 110)
    /// give true here and false from HasAllBitSet.
    /// </summary>
    public static bool HasBitSet(int FVal, int RBit) { return (FVal & RBit) != 0; }
    
    /// <summary>
    /// Every bit of RBit must be set. An RBit of zero is always satisfied.
    /// </summary>
    public static bool HasAllBitSet(int FVal, int RBit) { return (FVal & RBit) == RBit; }

    public static void SetBitSet(ref int FVal, bool BVal, int Mask)
    {
      // Sets or clears all bits of Mask together. Example: with FVal 5 and Mask 2, true gives 7
      // and false leaves 5.
      if(BVal) FVal |= Mask;
      else
      FVal &= ~Mask;
    }
    
    public static XmlElement DateTimeToXml(XmlDocument doc, string TagName, DateTime dataczas)
    { XmlElement Result = doc.CreateElement(TagName);
     
      // These attribute names, including the spelling "milisec", are the keys DateTimeFromXml
      // reads back, so both methods must change together. Only whole milliseconds are stored, so
      // finer ticks are lost on a round trip.
      XmlAttribute ATTribut = doc.CreateAttribute("year");
      ATTribut.Value = dataczas.Year.ToString();
      Result.Attributes.Append(ATTribut);
      ATTribut = doc.CreateAttribute("month");
      ATTribut.Value = dataczas.Month.ToString();
      Result.Attributes.Append(ATTribut);
      ATTribut = doc.CreateAttribute("day");
      ATTribut.Value = dataczas.Day.ToString();
      Result.Attributes.Append(ATTribut);
      ATTribut = doc.CreateAttribute("hour");
      ATTribut.Value = dataczas.Hour.ToString();
      Result.Attributes.Append(ATTribut);
      ATTribut = doc.CreateAttribute("minutes");
      ATTribut.Value = dataczas.Minute.ToString();
      Result.Attributes.Append(ATTribut);
      ATTribut = doc.CreateAttribute("seconds");
      ATTribut.Value = dataczas.Second.ToString();
      Result.Attributes.Append(ATTribut);
      ATTribut = doc.CreateAttribute("milisec");
      ATTribut.Value = dataczas.Millisecond.ToString();
      Result.Attributes.Append(ATTribut);
      
      return Result;
    }

    public static bool DateTimeFromXml(XmlElement XmlDateTimeAtrs, out DateTime DataCzas)
    {
      // All seven attributes are required. The first one that is missing or not numeric makes the
      // method return false and leave MinValue. Numbers that parse but form no valid date, such as
      // month 13, make the DateTime constructor throw instead.
      DataCzas = DateTime.MinValue;
      
      int licz;
      if(!Int32.TryParse(XmlDateTimeAtrs.GetAttribute("year"), out licz)) {return false;}
      int rok = licz;

      if(!Int32.TryParse(XmlDateTimeAtrs.GetAttribute("month"), out licz)) {return false;}
      int mies = licz;

      if(!Int32.TryParse(XmlDateTimeAtrs.GetAttribute("day"), out licz)) {return false;}
      int dzien = licz;

      if(!Int32.TryParse(XmlDateTimeAtrs.GetAttribute("hour"), out licz)) {return false;}
      int godzina = licz;

      if(!Int32.TryParse(XmlDateTimeAtrs.GetAttribute("minutes"), out licz)) {return false;}
      int minuta = licz;

      if(!Int32.TryParse(XmlDateTimeAtrs.GetAttribute("seconds"), out licz)) {return false;}
      int sekunda = licz;

      if(!Int32.TryParse(XmlDateTimeAtrs.GetAttribute("milisec"), out licz)) {return false;}
      int milisek = licz;
      
      DataCzas = new DateTime(rok, mies, dzien, godzina, minuta, sekunda, milisek);
      return true;
    }
    
    /// <summary>
    /// If AvailTable is empty, then the function returns true always, if not, it checks whether CheckType matches any of its entries.
    /// </summary>
    public static bool HasRequiedType(STTypeCat CheckType, params STTypeCat[] AvailTable)
    {
      // A null or empty table means no restriction, so any CheckType passes.
      if(AvailTable == null) return true;
      
      int  nTbl = AvailTable.Length;
      if(nTbl == 0) return true;
      
      // A linear scan is enough because callers pass only a few categories.
      for(int tix = 0 ; tix < nTbl; tix++)
        if(AvailTable[tix] == CheckType) return true;
      
      return false;
    }

    /// <summary>
    /// Returns value of integer. 
    ///  
    /// A prefix $ or 0x indicates hex number, none indicates a dec number.
    /// </summary>
    public static int ParseInteger(string Number, int DefValue)
    {
      // Number must not be null, because StartsWith would throw outside the caught exceptions.
      // Only a lowercase "0x" is recognised: "0X1F" goes to the decimal path and yields DefValue.
      // Examples: "0x1F" and "$1F" give 31, "42" gives 42, and "abc" gives DefValue.
      try
      {
        if (Number.StartsWith("0x"))         // Hex
        {
          // Base 16 reads the digits as a 32-bit pattern, so "0xFFFFFFFF" gives -1 rather than
          // overflowing. Nine or more significant digits overflow and yield DefValue.
          return Convert.ToInt32(Number.Substring(2), 16); 
        }

        if(Number.StartsWith("$"))           // Hex
        {
          return Convert.ToInt32(Number.Substring(1), 16);
        }

        return Convert.ToInt32(Number);   // Dec
      }
      catch(ArgumentException)
      {
        return DefValue;
      }
      catch(FormatException)
      {
        return DefValue;
      }
      catch(OverflowException)
      {
        return DefValue;
      }
    }
    
    /// <summary>
    /// Checks whether this is a valid file path.
    /// </summary>
    public static bool CheckValidPath(String filename, out Exception re)
    {
      // The result is true when the file exists or when its folder exists, so an output file that
      // has not been built yet is accepted if its directory is there. re is set only for a
      // malformed or over-long path. A false result with re null means the path parsed but neither
      // the file nor its folder was found.
      re = null;
      try
      {
        return File.Exists(filename) || Directory.Exists(Path.GetDirectoryName(filename));
      }
      catch(ArgumentException ex){re = ex; return false;}
      catch(PathTooLongException ptle){re = ptle; return false;}
    }
    
    /// <summary>
    /// Function CreateCDataSection simulates STXDoc.dll created function, currently PDE database should be compatible to this dll.
    /// Originally this was .Net implementation of the existing STXDoc unit function.
    /// </summary>
    public static System.Xml.XmlCDataSection CreateCDataSection(System.Xml.XmlDocument doc, System.Xml.XmlElement el, string contents)
    {
      // CDATA text cannot contain "]]>", so each occurrence is split just after its first ']'.
      // Every piece except the last is appended to el here, and the last one is returned. The
      // caller must append the returned section to the same el immediately, or the pieces end up
      // out of order. Example: "a]]>b" appends "a]" and returns "]>b", and a reader joining both
      // gets "a]]>b" back.
      if (contents != null)
      {
        for(int i = contents.IndexOf("]]>") ; i >= 0 ; i = contents.IndexOf("]]>"))
        {
          var part = contents.Substring(0, i+1);
          var cdat = doc.CreateCDataSection(part);     
          el.AppendChild(cdat);
          contents = contents.Substring(i+1);
        }
      }
     
      return doc.CreateCDataSection(contents);
    }

    public static MessageNotifier.mnType mnTypeFrom(CompilerReport kind)
    { switch(kind)
      {  default:
         case CompilerReport.Other:   return MessageNotifier.mnType.mnNonFatal;
         case CompilerReport.Warning: return MessageNotifier.mnType.mnWarning;
         case CompilerReport.Error:   return MessageNotifier.mnType.mnError;
         case CompilerReport.Note:    return MessageNotifier.mnType.mnProgress;
      }
    }

#endregion
#endregion
  }
}
