/*
 * Models a library of ST declarations. It reads an XML library file into a list of member
 * identifiers, shows those members in a Windows Forms tree, and writes them out as a text library.
 * LoadBrowseAppLibrary checks the file header and turns each CONTENT/ITEM entry into a variable,
 * function, function block, program, array, struct or string type registered in Members, reporting
 * problems through a LocationList. UpdateNodes builds the tree nodes and, for most categories,
 * also fills each member's PhysCodeKbd with declaration text. WriteCSTFile emits whatever
 * PhysCodeKbd each member holds, so its output depends on that text having been set first, for
 * example by UpdateNodes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Windows.Forms;
using System.Linq;
using CPDev.Public;
using CPDev.STComp05;
using CPDev.Editors.ST;
using CPDev.Public.Types;
using CPDev.Public.PAL1131;
using CPDev.CPD_Objects;
using CPDev.ConfigManager;


namespace CPDev.STComp04
{
    public class STPackage : STBinder
    {
        public string CopyrightString;
        /// <summary>
        /// Four version bytes packed into one int, most significant byte first. It is read as a
        /// decimal number from the LIBRARY version attribute, so 16909060 (0x01020304) is written
        /// by WriteCSTFile as 1.2.3.4. A value that fails to parse leaves it at 0.
        /// </summary>
        public int MyVersionStamp;
        /// <summary>
        /// Defaults to the moment the object is constructed or reset. It is replaced only when a
        /// CREATED element parses as a date.
        /// </summary>
        public DateTime CreatedStamp;
        /// <summary>
        /// Taken from LIB_INFO/MENU_PATH when that element is present; empty otherwise.
        /// </summary>
        public string MenuPath;
        /// <summary>
        /// Holds the requested name at the start of a load and the absolute path once the file is
        /// found. WriteCSTFile emits it as the filename line of each imported library, and the tree
        /// tooltip shows it.
        /// </summary>
        public string Lib_DiskFileName;

        /// <summary>
        /// Copied verbatim from the crypt attribute of the LIBRARY element during a load.
        /// </summary>
        public string CryptAlgorithm;
        public string UserInputData;
        public string TargetConfigFile;

        /// <summary>
        /// Sets the defaults that a library starts from before loading. PNazwa and Lib_DiskFileName
        /// are not assigned here, while ResetInstance clears them as well.
        /// </summary>
        public STPackage()
        {
            AllocBytes = 0;
            CopyrightString = string.Empty;
            CreatedStamp = DateTime.Now;

            CrFrXMLSrc = false;
            Members = new IdentifierList();
            MenuPath = string.Empty;
            MyVersionStamp = 0;
            TypeCat = STTypeCat.tcPackage;
        }

        /// <summary>
        /// Returns the object to the constructor's state and also empties the name and the disk
        /// file name, so the same instance can serve another LoadBrowseAppLibrary call.
        /// </summary>
        public void ResetInstance()
        {
            Lib_DiskFileName = string.Empty;
            PNazwa = string.Empty;
           
            AllocBytes = 0;
            CopyrightString = string.Empty;
            CreatedStamp = DateTime.Now;

            CrFrXMLSrc = false;
            // Assigns a new list rather than clearing the old one. Every member registered by an
            // earlier load is dropped from this package, while any other holder of the old list
            // keeps seeing the old members.
            Members = new IdentifierList();
            MenuPath = string.Empty;
            MyVersionStamp = 0;
            TypeCat = STTypeCat.tcPackage;
        }

        /// <summary>
        /// Writes the library as text: a $LIBRARY header, one $IMPORT block per imported package,
        /// then the PhysCodeKbd text of local members grouped into custom types, global variables
        /// and user POUs, and a closing $END_LIBRARY. On success it closes swr, so the caller must
        /// not write to it afterwards. Any exception during writing makes it return false.
        /// </summary>
        public bool WriteCSTFile(System.IO.StreamWriter swr, ImportedPackages ImpLibs)
        {
            try
            {
                // The directive carries this package's PNazwa, e.g. (*$LIBRARY MyLib*) for a
                // library named MyLib.
                swr.WriteLine("(*$LIBRARY {0}*)", PNazwa);

                // ImpLibs may be null, as in the one-argument overload; in that case no import
                // blocks are written.
                if (ImpLibs != null)
                {
                    foreach (STPackage p in ImpLibs.ImpPkgList)
                    {

                        // Each import block lists the imported library's file, version, timestamp
                        // and member names by category, and ends with a line holding *).
                        swr.WriteLine("(*$IMPORT {0}", p.PNazwa);
                        swr.WriteLine("filename: '{0}'", p.Lib_DiskFileName);
                        swr.WriteLine("version: '{0}.{1}.{2}.{3}'",
                            (p.MyVersionStamp >> 24) & 0xFF, (p.MyVersionStamp >> 16) & 0xFF, (p.MyVersionStamp >> 8) & 0xFF, (p.MyVersionStamp >> 0) & 0xFF);
                        swr.WriteLine("timestamp: '{0}'", STUtils.DateTimeToString(p.CreatedStamp));

                        // One list is reused for all four name lines. It is cleared after each
                        // non-empty line so that names of one category never leak into the next.
                        List<string> Lista = new List<string>();

                        // Only variables are collected here. Each later pass filters the same
                        // member list for a different category, so the lines always come in the
                        // order vars, funs, fblks, prgs, whatever the member order.
                        foreach (STIdentificator Obj in p.Members.Lista)
                        {
                            if (Obj.TypeCat == STTypeCat.tcVariable)
                                Lista.Add(Obj.LNazwa);
                        }

                        // A category with no members produces no line at all, so an empty vars:
                        // line never appears.
                        if (Lista.Count > 0)
                        {
                            // Names are joined with a comma and a space, e.g. vars: A, B.
                            swr.WriteLine("vars: {0}", string.Join(", ", Lista.ToArray()));
                            Lista.Clear();
                        }

                        foreach (STIdentificator Obj in p.Members.Lista)
                        {
                            if (Obj.TypeCat == STTypeCat.tcUserFunction)
                                Lista.Add(Obj.LNazwa);
                        }
                        if (Lista.Count > 0)
                        {
                            swr.WriteLine("funs: {0}", string.Join(", ", Lista.ToArray()));
                            Lista.Clear();
                        }


                        foreach (STIdentificator Obj in p.Members.Lista)
                        {
                            if (Obj.TypeCat == STTypeCat.tcFunctionBlock)
                                Lista.Add(Obj.LNazwa);
                        }
                        if (Lista.Count > 0)
                        {
                            swr.WriteLine("fblks: {0}", string.Join(", ", Lista.ToArray()));
                            Lista.Clear();
                        }

                        foreach (STIdentificator Obj in p.Members.Lista)
                        {
                            if (Obj.TypeCat == STTypeCat.tcProgram)
                                Lista.Add(Obj.LNazwa);
                        }
                        if (Lista.Count > 0)
                        {
                            swr.WriteLine("prgs: {0}", string.Join(", ", Lista.ToArray()));
                            Lista.Clear();
                        }

                        swr.WriteLine("*)");
                    }
                }

                // Local sections follow a fixed order: custom types, then global variables, then
                // functions, function blocks and programs.
                swr.WriteLine("(* CUSTOM TYPES *)");

                foreach (STIdentificator Obj in Members.Lista)
                {
                    // Only members whose TypeCat is exactly tcCustomTypes land in this section.
                    // Members with CrFrXMLSrc set are skipped in every section, and each written
                    // member's text is followed by a line break.
                    if (Obj.TypeCat == STTypeCat.tcCustomTypes && !Obj.CrFrXMLSrc)
                    {
                        // PhysCodeKbd is written exactly as stored. If it is empty, only the line
                        // break appears.
                        swr.Write(Obj.PhysCodeKbd);
                        swr.WriteLine(); 
                    }
                }


                // The text of each variable comes from its stored PhysCodeKbd, e.g. the VAR ...
                // END_VAR block that UpdateNodes builds.
                swr.WriteLine("(* GLOBAL VARIABLES *)");

                foreach (STIdentificator Obj in Members.Lista)
                {
                    if (Obj.TypeCat == STTypeCat.tcVariable && !Obj.CrFrXMLSrc)
                    {
                        swr.Write(Obj.PhysCodeKbd);
                        swr.WriteLine(); 
                    }
                }

                // All three POU kinds share this single heading. Functions come first, then
                // function blocks, then programs.
                swr.WriteLine("(* USER POUs *)");
                
                foreach (STIdentificator Obj in Members.Lista)
                {
                    if (Obj.TypeCat == STTypeCat.tcUserFunction && !Obj.CrFrXMLSrc)
                    {
                        swr.Write(Obj.PhysCodeKbd);
                        swr.WriteLine();
                    }
                }

                foreach (STIdentificator Obj in Members.Lista)
                {
                    if (Obj.TypeCat == STTypeCat.tcFunctionBlock && !Obj.CrFrXMLSrc)
                    {
                        swr.Write(Obj.PhysCodeKbd);
                        swr.WriteLine();
                    }
                }

                foreach (STIdentificator Obj in Members.Lista)
                {
                    if (Obj.TypeCat == STTypeCat.tcProgram && !Obj.CrFrXMLSrc)
                    {
                        swr.Write(Obj.PhysCodeKbd);
                        swr.WriteLine();
                    }
                }

                // Close ends the writer after the closing directive, so each call of WriteCSTFile
                // consumes the writer it is given.
                swr.WriteLine("(*$END_LIBRARY*)");
                swr.Flush();
                swr.Close();
                return true;
            }
            catch (Exception)
            {
                // Any exception is swallowed and reported only through the false result.
                return false;
            }
        }

        /// <summary>
        /// Writes the library with no import blocks.
        /// </summary>
        public bool WriteCSTFile(System.IO.StreamWriter swr)
        {
            return WriteCSTFile(swr, null);
        }

        /// <summary>
        ///   Call this function as constructor!! To load application library.
        /// </summary>
        /// <param name="FileName">filename of CST or "compiled" library </param>
        public bool LoadBrowseAppLibrary(string FileName)
        {
            // Loads with a fresh message list and no missing-file handler, so a missing file ends
            // the load at once. The collected messages are discarded, and only the boolean tells
            // the caller whether errors occurred.
            LocationList Infos = new LocationList();
            return LoadBrowseAppLibrary(FileName, Infos, null);
        }

        /// <summary>
        /// Builds or rebuilds the tree branch for this library: a package node carrying the library
        /// tooltip, then one node per member, placed under the node that CreateVirtualFolderPath
        /// returns for that member. Alongside the nodes it regenerates each member's PhysCodeKbd
        /// for most categories, and WriteCSTFile later emits that text, so running this method
        /// changes member state, not only the view.
        /// </summary>
        public override void UpdateNodes(TreeNodeCollection Kolekcja, TreeNode Parent, bool IsUpdate)
        {
            TreeNode NewParent;

            // When updating, Parent itself becomes the library node and its existing children are
            // removed before they are rebuilt, so repeated calls do not duplicate members.
            // Otherwise a new node is appended under Parent.
            if (IsUpdate)
            {
                Parent.Text = LNazwa;
                CPD_Objs.SetIconsForNode(Parent, (int)ICONS_IDX.pou_package);
                Parent.Tag = this;
                Parent.ContextMenuStrip = ReturnPopupMenu();
                NewParent = Parent;
                NewParent.Nodes.Clear();
                NewParent.ToolTipText = string.Format(CPDevShared.TreeItemLibraryHint,
                    Lib_DiskFileName, STUtils.IntValToVerStrig(MyVersionStamp), CopyrightString, STUtils.DateTimeToString(CreatedStamp));
            }
            else
            {
                NewParent = Parent.Nodes.Add(LNazwa);
                CPD_Objs.SetIconsForNode(NewParent, (int)ICONS_IDX.pou_package);
                NewParent.Tag = this;
                NewParent.ContextMenuStrip = ReturnPopupMenu();
                NewParent.ToolTipText = string.Format(CPDevShared.TreeItemLibraryHint,
                    Lib_DiskFileName, STUtils.IntValToVerStrig(MyVersionStamp), CopyrightString, STUtils.DateTimeToString(CreatedStamp));
            }

            // Each member gets its own node under the folder node returned for it. A member whose
            // category is not handled below still gets a node through the default branch.
            foreach (STIdentificator Ident in Members.Lista)
            {
                TreeNode VirtualParent = TreeItems.VirtualFolderExtensions.CreateVirtualFolderPath(NewParent, Ident);

                int IconSign;
                // Disabled items pass a negated icon index to SetIconsForNode, e.g. -VAR instead
                // of VAR. The parameter and field rows added under functions, blocks and structs
                // always use positive indices.
                if (Ident.DisabledItem) IconSign = -1;
                else IconSign = 1;

                switch (Ident.TypeCat)
                {
                    case STTypeCat.tcVariable:
                        {
                            STVariable v = Ident as STVariable;
                            TreeNode Son = VirtualParent.Nodes.Add(v.LNazwa);
                            Son.Tag = v;
                            CPD_Objs.SetIconsForNode(Son, IconSign * (int)ICONS_IDX.VAR);
                            Son.ToolTipText = string.Format("{0} : {1}", v.LNazwa, v.VarTypeAsString);
                            // The declaration text reuses the tooltip: a variable X of type INT
                            // yields VAR, then X : INT; and then END_VAR, on three lines.
                            Ident.PhysCodeKbd = string.Format("VAR \r\n {0};\r\nEND_VAR", Son.ToolTipText);
                            break;
                        }

                    case STTypeCat.tcUserFunction:
                        {
                            STFunction Fj = Ident as STFunction;
                            TreeNode SonItem2 = VirtualParent.Nodes.Add(Fj.LNazwa);
                            SonItem2.Tag = Fj;
                            CPD_Objs.SetIconsForNode(SonItem2, IconSign * (int)ICONS_IDX.FUNCTION1);

                            // The function text is the header with its return type, an optional
                            // $COMMENT line, a VAR_INPUT block when there are inputs, and a
                            // placeholder body. The same string serves as both tooltip and
                            // PhysCodeKbd.
                            StringBuilder TtpBuilder = new StringBuilder();
                            TtpBuilder.AppendFormat("FUNCTION {0} : {1}\r\n", Fj.Nazwa, Fj.ReturnTypeAsString);
                            if (!string.IsNullOrEmpty(Fj.UserComment))
                                TtpBuilder.AppendFormat(" (*$COMMENT {0}*)\r\n", Fj.UserComment);

                            // The input block is created when the first input is found, so a
                            // function without inputs gets no empty VAR_INPUT/END_VAR pair.
                            StringBuilder builder = null;

                            foreach (STIdentificator Obj in Fj.Members.Lista)
                            {
                                STVariable v = Obj as STVariable;
                                // A member counts as an input only when every bit of vv_FUN_INPUT
                                // is set in its visibility. Outputs and in-outs of a function are
                                // neither shown as rows nor listed in the text.
                                if (v != null && (v.VarVisibility & VAR_VISIBILITY.vv_FUN_INPUT) == VAR_VISIBILITY.vv_FUN_INPUT)
                                {
                                    if (builder == null)
                                        builder = new StringBuilder("VAR_INPUT\r\n");

                                    // Each input also gets its own child node under the function
                                    // node, and that node's tooltip doubles as the line copied
                                    // into the declaration.
                                    TreeNode SonItem3 = SonItem2.Nodes.Add(v.LNazwa);

                                    // Example: an input N of type INT without a comment gives N :
                                    // INT; and with comment c it gives N (*$COMMENT c*) : INT;.
                                    if (string.IsNullOrEmpty(v.UserComment))
                                        SonItem3.ToolTipText = string.Format("{0} : {1};", v.Nazwa, v.VarTypeAsString);
                                    else
                                        SonItem3.ToolTipText = string.Format("{0} (*$COMMENT {2}*) : {1};", v.Nazwa, v.VarTypeAsString, v.UserComment);

                                    SonItem3.Tag = v;
                                    CPD_Objs.SetIconsForNode(SonItem3, (int)ICONS_IDX.IFC_VAR);

                                    builder.Append(' ');
                                    builder.Append(SonItem3.ToolTipText);
                                    builder.Append("\r\n");                                  
                                }
                            }

                            if (builder != null)
                            {
                                builder.Append("END_VAR\r\n");

                                TtpBuilder.Append(builder.ToString());
                            }

                            TtpBuilder.Append(" ... \r\nEND_FUNCTION");
                            
                            // The chained assignment gives the tooltip and the declaration text
                            // the identical string.
                            Ident.PhysCodeKbd = SonItem2.ToolTipText = TtpBuilder.ToString();

                            break;
                        }

                    case STTypeCat.tcFunctionBlock:
                        {
                            STFunctionBlock Fb = Ident as STFunctionBlock;
                            TreeNode SonItem2 = VirtualParent.Nodes.Add(Fb.LNazwa);
                            SonItem2.Tag = Fb;
                            CPD_Objs.SetIconsForNode(SonItem2, IconSign * (int)ICONS_IDX.FBLOCK1);

                            // Function blocks list inputs, in-outs and outputs in three separate
                            // passes, each producing its own VAR_INPUT, VAR_IN_OUT or VAR_OUTPUT
                            // block. The blocks therefore always appear in that order, whatever
                            // the member order.
                            StringBuilder TtpBuilder = new StringBuilder();
                            TtpBuilder.AppendFormat("FUNCTION_BLOCK {0}\r\n", Fb.Nazwa);
                            if (!string.IsNullOrEmpty(Fb.UserComment))
                                TtpBuilder.AppendFormat(" (*$COMMENT {0}*)\r\n", Fb.UserComment);

                            StringBuilder builder = null;

                            foreach (STIdentificator Obj in Fb.Members.Lista)
                            {
                                STVariable v = Obj as STVariable;
                                // Each pass tests one flag with HasBitSet. A variable for which
                                // more than one of these flags tests true is added to every
                                // matching block.
                                if (v != null && CPD_Objs.HasBitSet(v.VarVisibility, VAR_VISIBILITY.vv_FB_INPUT))
                                {
                                    if (builder == null)
                                        builder = new StringBuilder("VAR_INPUT\r\n");

                                    TreeNode SonItem3 = SonItem2.Nodes.Add(v.LNazwa);

                                    if (string.IsNullOrEmpty(v.UserComment))
                                        SonItem3.ToolTipText = string.Format("{0} : {1};", v.Nazwa, v.VarTypeAsString);
                                    else
                                        SonItem3.ToolTipText = string.Format("{0} (*$COMMENT {2}*): {1};", v.Nazwa, v.VarTypeAsString, v.UserComment);

                                    SonItem3.Tag = v;
                                    CPD_Objs.SetIconsForNode(SonItem3, (int)ICONS_IDX.IFC_VAR);

                                    builder.Append(' ');
                                    builder.Append(SonItem3.ToolTipText);
                                    builder.Append("\r\n");                                  
                                }
                            }

                            if (builder != null)
                            {
                                builder.Append("END_VAR\r\n");

                                TtpBuilder.Append(builder.ToString());
                                // Resetting builder lets the next pass start a new block with its
                                // own header instead of appending to this one.
                                builder = null;
                            }

                            foreach (STIdentificator Obj in Fb.Members.Lista)
                            {
                                STVariable v = Obj as STVariable;
                                if (v != null && CPD_Objs.HasBitSet(v.VarVisibility, VAR_VISIBILITY.vv_FB_INOUT))
                                {
                                    if (builder == null)
                                        builder = new StringBuilder("VAR_IN_OUT\r\n");

                                    TreeNode SonItem3 = SonItem2.Nodes.Add(v.LNazwa);

                                    if (string.IsNullOrEmpty(v.UserComment))
                                        SonItem3.ToolTipText = string.Format("{0} : {1};", v.Nazwa, v.VarTypeAsString);
                                    else
                                        SonItem3.ToolTipText = string.Format("{0} (*$COMMENT {2}*): {1};", v.Nazwa, v.VarTypeAsString, v.UserComment);

                                    SonItem3.Tag = v;
                                    // In-out rows use the IRC_VAR icon, while inputs use IFC_VAR
                                    // and outputs use OFC_VAR.
                                    CPD_Objs.SetIconsForNode(SonItem3, (int)ICONS_IDX.IRC_VAR);

                                    builder.Append(' ');
                                    builder.Append(SonItem3.ToolTipText);
                                    builder.Append("\r\n");
                                }
                            }

                            if (builder != null)
                            {
                                builder.Append("END_VAR\r\n");

                                TtpBuilder.Append(builder.ToString());
                                builder = null;
                            }

                            foreach (STIdentificator Obj in Fb.Members.Lista)
                            {
                                STVariable v = Obj as STVariable;
                                if (v != null && CPD_Objs.HasBitSet(v.VarVisibility, VAR_VISIBILITY.vv_FB_OUTPUT))
                                {
                                    if (builder == null)
                                        builder = new StringBuilder("VAR_OUTPUT\r\n");

                                    TreeNode SonItem3 = SonItem2.Nodes.Add(v.LNazwa);

                                    if (string.IsNullOrEmpty(v.UserComment))
                                        SonItem3.ToolTipText = string.Format("{0} : {1};", v.Nazwa, v.VarTypeAsString);
                                    else
                                        SonItem3.ToolTipText = string.Format("{0} (*$COMMENT {2}*): {1};", v.Nazwa, v.VarTypeAsString, v.UserComment);

                                    SonItem3.Tag = v;
                                    CPD_Objs.SetIconsForNode(SonItem3, (int)ICONS_IDX.OFC_VAR);

                                    builder.Append(' ');
                                    builder.Append(SonItem3.ToolTipText);
                                    builder.Append("\r\n");                                  
                                }
                            }

                            if (builder != null)
                            {
                                builder.Append("END_VAR\r\n");

                                TtpBuilder.Append(builder.ToString());
                                builder = null;
                            }


                            // The body is a ... placeholder, so the text describes only the
                            // block's interface.
                            TtpBuilder.Append(" ... \r\n");
                            TtpBuilder.Append("END_FUNCTION_BLOCK");

                            Ident.PhysCodeKbd = SonItem2.ToolTipText = TtpBuilder.ToString();

                            break;
                        }

                    case STTypeCat.tcProgram:
                        {
                            STProgram P = Ident as STProgram;
                            TreeNode Son = VirtualParent.Nodes.Add(P.LNazwa);
                            Son.Tag = P;
                            CPD_Objs.SetIconsForNode(Son, IconSign * (int)ICONS_IDX.PROGRAM1);
                            // Programs show only their name and an optional comment; their
                            // variables are not listed. For example, Main gives PROGRAM Main;,
                            // then ..., then END_PROGRAM.
                            if (string.IsNullOrEmpty(P.UserComment))
                                Ident.PhysCodeKbd = Son.ToolTipText = string.Format("PROGRAM {0};\r\n ... \r\nEND_PROGRAM", P.LNazwa);
                            else
                                Ident.PhysCodeKbd = Son.ToolTipText = string.Format("PROGRAM {0};\r\n (*$COMMENT {1}*)\r\n ... \r\nEND_PROGRAM", P.LNazwa, P.UserComment);
                            break;
                        }

                    case STTypeCat.tcStructType:
                        {
                            STStructType S = Ident as STStructType;
                            TreeNode Son = VirtualParent.Nodes.Add(S.LNazwa);
                            Son.Tag = S;
                            CPD_Objs.SetIconsForNode(Son, IconSign * (int)ICONS_IDX.STRUCT1);

                            // The struct tooltip is a short form without fields, while PhysCodeKbd
                            // gets the full TYPE ... END_TYPE declaration built below.
                            if (string.IsNullOrEmpty(S.UserComment))
                                Son.ToolTipText = string.Format("STRUCT {0}\r\n ... \r\nEND_STRUCT", S.LNazwa);
                            else
                                Son.ToolTipText = string.Format("STRUCT {0};\r\n (*$COMMENT {1}*)\r\n ... \r\nEND_STRUCT", S.LNazwa, S.UserComment);

                            StringBuilder SSB = new StringBuilder();
                            SSB.AppendFormat("TYPE {0} : STRUCT \r\n", S.LNazwa);
                            if (!string.IsNullOrEmpty(S.UserComment))
                            {
                                SSB.AppendFormat(" (*$COMMENT {0}*)\r\n", S.UserComment);
                            }
                            // Each field becomes a child node and a declaration line. For example,
                            // field Speed of type REAL with InitValue 1.5 and no comment adds
                            // Speed : REAL := 1.5; to the text.
                            foreach (STVariable Fld in S.Fields)
                            {
                                TreeNode SSSon = Son.Nodes.Add(Fld.LNazwa);

                                if (string.IsNullOrEmpty(Fld.UserComment))
                                    SSSon.ToolTipText = string.Format("{0} : {1};", Fld.LNazwa, Fld.VarTypeAsString);
                                else
                                    SSSon.ToolTipText = string.Format("{0} (*$COMMENT {2}*): {1};", Fld.LNazwa, Fld.VarTypeAsString, Fld.UserComment);

                                SSSon.Tag = Fld;
                                CPD_Objs.SetIconsForNode(SSSon, (int)ICONS_IDX.VAR);

                                if (string.IsNullOrEmpty(Fld.UserComment))
                                    SSB.AppendFormat("{0} : {1}", Fld.LNazwa, Fld.VarTypeAsString);
                                else
                                    SSB.AppendFormat("{0} (*$COMMENT {2}*) : {1}", Fld.LNazwa, Fld.VarTypeAsString, Fld.UserComment);

                                // An initial value is appended only when present, so a field
                                // without one ends directly with the semicolon.
                                if (!string.IsNullOrEmpty(Fld.InitValue))
                                {
                                    SSB.AppendFormat(" := {0}", Fld.InitValue);
                                }
                                SSB.Append(";\r\n");
                            }
                            SSB.Append("END_STRUCT\r\nEND_TYPE");
                            Ident.PhysCodeKbd = SSB.ToString();

                            break;
                        }

                    case STTypeCat.tcArrayType:
                        {
                            STArrayType A = Ident as STArrayType;

                            TreeNode Son = VirtualParent.Nodes.Add(A.LNazwa);
                            Son.Tag = A;
                            CPD_Objs.SetIconsForNode(Son, IconSign * (int)ICONS_IDX.ARRAY1);
                            StringBuilder builder = new StringBuilder();
                            if (string.IsNullOrEmpty(A.UserComment))
                            {
                                builder.AppendFormat("{0}: ARRAY [", A.LNazwa);
                            }
                            else
                            {
                                builder.AppendFormat("{0} (*$COMMENT {1}*): ARRAY [ ", A.LNazwa, A.UserComment);
                            }

                            // A comma goes before every level whose LevelNo is not 0, so the text
                            // relies on the first dimension being numbered 0. Levels (0, 1..10)
                            // and (1, 0..3) yield ARRAY [1..10, 0..3] OF followed by the element
                            // type.
                            foreach (STArrayLevel L in A.Levels)
                            {
                                if (L.LevelNo != 0)
                                {
                                    builder.Append(", ");
                                }
                                builder.AppendFormat("{0}..{1}", L.LowBound, L.UprBound);
                            }
                            // Closes with the element type from TypeOfAsString, e.g. ] OF INT;.
                            builder.AppendFormat("] OF {0};", A.TypeOfAsString);

                            Ident.PhysCodeKbd = Son.ToolTipText = builder.ToString();
                            break;
                        }

                    case STTypeCat.tcStringType:
                        {
                            STBIStringType Sss = Ident as STBIStringType;

                            TreeNode Son = VirtualParent.Nodes.Add(Sss.LNazwa);
                            Son.Tag = Sss;
                            CPD_Objs.SetIconsForNode(Son, IconSign * (int)ICONS_IDX.STRING1);
                            // String types render as Name: STRING with an optional comment line;
                            // no length appears in the text.
                            if (string.IsNullOrEmpty(Sss.UserComment))
                                Ident.PhysCodeKbd = Son.ToolTipText = string.Format("{0}: STRING", Sss.LNazwa);
                            else
                                Ident.PhysCodeKbd = Son.ToolTipText = string.Format("{0}: STRING\r\n (*$COMMENT {1}*)", Sss.LNazwa, Sss.UserComment);

                            break;
                        }

                    default:
                        {
                            TreeNode Son = VirtualParent.Nodes.Add(Ident.LNazwa);
                            Son.Tag = Ident;
                            // Any other category gets a plain node tagged with the member, with no
                            // icon set and an Unknown item tooltip. Its PhysCodeKbd is left as it
                            // was.
                            Son.ToolTipText = string.Format("Unknown item: \"{0} : {1}", Ident.LNazwa, Ident.TypeCat.STTypeCatToString());
                            break;
                        }
                }
            }

        }

        /// <summary>
        /// Special COnstructor for Library that is made out of source file(s)
        /// </summary>
        /// <param name="FileName">name of *.CST file</param>
        /// <returns>status</returns>
        public bool LoadBrowseAppLibrary(string FileName, LocationList Infos, OnMissingLibFile MissingHandle)
        {
            // Recorded before the existence check, so the requested name is kept even when the
            // load stops because the file is missing. It is replaced by the absolute path once a
            // file is found.
            this.Lib_DiskFileName = FileName;
            // Messages already in Infos belong to earlier work. Only those added after this index
            // decide the final result.
            int iFirstNewInfo = Infos.Items.Count;
            
            // Loops because the handler may supply another name, which is checked again. It
            // repeats for as long as the handler returns true with a name that still does not
            // exist.
            while (!File.Exists(FileName))
            {
                if (MissingHandle == null)
                {
                    // Without a handler, a missing file ends the load, and the result is whatever
                    // ReportError returns for the formatted message.
                    return Infos.ReportError(string.Format(CPDevShared.msg_c277, FileName));
                }
                else
                {
                    // The handler receives FileName by reference and may replace it. Returning
                    // false abandons the load with a hint and a false result.
                    if (!MissingHandle(ref FileName))
                    {
                        Infos.ReportHint(0, CPDevShared.msg_c278);
                        return false;
                    }
                }
            }

            XmlDocument doc = new XmlDocument();
            // GetFullPath makes the stored name absolute, relative to the current directory, and
            // reflects any replacement made by the handler.
            this.Lib_DiskFileName = Path.GetFullPath(FileName);

            try
            {
                // Any load failure, whether from I/O or from malformed XML, becomes an error that
                // carries the exception message.
                doc.Load(FileName);
            }
            catch(Exception E)
            {
                return Infos.ReportError(string.Format(CPDevShared.msg_c279, FileName, E.Message));
            }

            XmlElement child;
            // The root element is located by the XPath held in the configuration constant, so the
            // expected root name comes from there and is not written here.
            XmlElement rootChild = doc.SelectSingleNode(ConfigManager.ConfigManager.ROM.gCPDevRootConst) as XmlElement;
            if (rootChild == null)
            {
                return Infos.ReportError(string.Format(CPDevShared.msg_c280, FileName, ConfigManager.ConfigManager.ROM.gCPDevRootConstFriendlyName));
            }

            string version = rootChild.GetAttribute("version");
            // GetAttribute gives an empty string for a missing attribute, which the length check
            // rejects. Only versions starting with 1. pass: 1.0 or 1.12 are accepted, while 2.0 or
            // 10.1 fail.
            if (version == null || version.Length == 0 || version.StartsWith("1.") == false)
                return Infos.ReportError(string.Format(CPDevShared.msg_c281, FileName));

            child = rootChild.SelectSingleNode("LIBRARY") as XmlElement;
            if (child == null)
                return Infos.ReportError(string.Format(CPDevShared.msg_c282, FileName, ConfigManager.ConfigManager.ROM.gCPDevRootConstFriendlyName));

            // An empty library name is only a warning. Loading continues, and item names then
            // start with a dot, e.g. .Pump for an item named Pump.
            PNazwa = child.GetAttribute("name");
            if (string.IsNullOrEmpty(PNazwa))
                Infos.ReportWarning(CPDevShared.msg_c283);

            CryptAlgorithm = child.GetAttribute("crypt");

            // The version attribute is parsed as a decimal integer. On failure TryParse leaves
            // MyVersionStamp at 0, and only a warning is reported.
            if(!int.TryParse(child.GetAttribute("version"), out this.MyVersionStamp))
                Infos.ReportWarning(string.Format(CPDevShared.msg_c284, child.GetAttribute("version")));

            // A missing compiler version is tolerated with a warning and a hint, and loading goes
            // on.
            XmlElement CmpVerNode = child.SelectSingleNode("LIB_HDR/COMP_VER") as XmlElement;
            if(CmpVerNode == null)
            {
                Infos.ReportWarning(string.Format(CPDevShared.msg_c285, PNazwa, Lib_DiskFileName));
                Infos.ReportHint(0, string.Format(CPDevShared.msg_c286, PNazwa, Lib_DiskFileName));
            }
            else
            {
                string CompilerMajVer = CPD_Objs.ExtractTextContent(CmpVerNode);

                try
                {
                    // The text is read as hexadecimal and the lowest byte is masked off on both
                    // sides, so only the upper three bytes must agree. 01020305 matches a compiler
                    // version of 0x010203FF, while 01030000 does not and gives a warning.
                    UInt32 ParserMajorVersion = Convert.ToUInt32(CompilerMajVer, 16) & 0xFFFFFF00;

                    if (ParserMajorVersion != (STParser.CompilerVersion & 0xFFFFFF00))
                        Infos.ReportWarning(string.Format(CPDevShared.msg_c287, PNazwa, Lib_DiskFileName));
                }
                catch (FormatException)
                {
                    // Text that is not valid hexadecimal raises FormatException, which only warns.
                    Infos.ReportWarning(string.Format(CPDevShared.msg_c288, PNazwa, Lib_DiskFileName));
                }
                catch (Exception)
                {
                    // Other exceptions, such as OverflowException for a value above 0xFFFFFFFF,
                    // also only warn.
                    Infos.ReportWarning(string.Format(CPDevShared.msg_c289, PNazwa, Lib_DiskFileName));
                }

            }

            // From here on, child points at LIB_INFO. A missing LIB_INFO is the last fatal header
            // check before the items are read.
            child = child.SelectSingleNode("LIB_HDR/LIB_INFO") as XmlElement;
            if (child == null)
            {
                Infos.ReportError(string.Format(CPDevShared.msg_c290, FileName));
                return false;
            }

            XmlElement AHChild;
            AHChild = child.SelectSingleNode("COPYRIGHT") as XmlElement;
            if (AHChild != null) CopyrightString = CPD_Objs.ExtractTextContent(AHChild);

            DateTime dotval;
            AHChild = child.SelectSingleNode("CREATED") as XmlElement;
            // CREATED replaces the default timestamp only if DateTimeFromXml succeeds; otherwise
            // the construction or reset time stays.
            if (AHChild != null && CPD_Objs.DateTimeFromXml(AHChild, out dotval)) this.CreatedStamp = dotval;

            AHChild = child.SelectSingleNode("MENU_PATH") as XmlElement;
            if (AHChild != null) this.MenuPath = CPD_Objs.ExtractTextContent(AHChild);

            // The item list is selected from LIB_INFO once, before the loop, so reassigning child
            // inside the cases does not change which items are visited. Every item name is
            // qualified as LibraryName.ItemName.
            foreach (XmlNode node2 in child.SelectNodes("CONTENT/ITEM"))
            {
                XmlElement element = node2 as XmlElement;
                if(element == null)
                    continue;
                string type = element.GetAttribute("type");

                // Items of an unrecognised type are skipped with a warning. An early return from
                // the ARRAY or STRUCT case stops processing of all remaining items.
                switch (type)
                {
                    case "FUN":
                        {
                            STFunction Result = new STFunction();
                            child = element;

                            // Example: library Utils with function Max gives Utils.Max, and its
                            // parameter A becomes Utils.Max.A.
                            Result.PNazwa = string.Format("{0}.{1}", PNazwa, child.GetAttribute("name"));
                            // Type names from the file pass through FromSTComp05TypeCompability
                            // before they are stored. Struct field types below are stored without
                            // this step.
                            Result.ReturnTypeAsString = child.GetAttribute("ret_type").FromSTComp05TypeCompability();
                            Result.TypeCat = STTypeCat.tcUserFunction;
                            Result.SetParentCPD_Object(this);

                            Result.UserComment = child.GetCommentValue();

                            Result.DefinedSourceLanguage = (byte)ProgrammingLanguage.plST;
                            Result.EditorCompilerGUID = DefaultSTEditorProvider.GetEditorProvider().CPDevEditorGUID;
                            
                            // Loaded items are marked as compiled ST items handled by the default
                            // ST editor provider.
                            Result.IsCompiled = true;

                            Result.VirtualFolder = child.GetAttribute("virtualFolder");
                                                        
                            foreach (XmlNode node3 in child.SelectNodes("PAR"))
                            {
                                XmlElement element3 = node3 as XmlElement;
                                if (element3 != null)
                                {
                                    STVariable Var = new STVariable();
                                    Var.PNazwa = string.Format("{0}.{1}", Result.PNazwa, element3.GetAttribute("name"));
                                    Var.VarTypeAsString = element3.GetAttribute("type").FromSTComp05TypeCompability();
                                    Var.SetParentCPD_Object(Result);

                                    Var.UserComment = element3.GetCommentValue();

                                    // The kind attribute adds one visibility bit. An unknown kind
                                    // is only warned about, and the parameter is still registered
                                    // without a kind bit added.
                                    string kind = element3.GetAttribute("kind");
                                    switch (kind)
                                    {
                                    case "INPUT":
                                        Var.VarVisibility |= VAR_VISIBILITY.vv_FUN_INPUT;
                                        break;

                                    case "OUTPUT":
                                        Var.VarVisibility |= VAR_VISIBILITY.vv_FUN_OUTPUT;
                                        break;

                                    case "IN_OUT":
                                        Var.VarVisibility |= VAR_VISIBILITY.vv_FUN_INOUT;
                                        break;

                                    default:
                                        Infos.ReportWarning(string.Format(CPDevShared.msg_c291, element3.GetAttribute("kind"), Result.PNazwa, FileName));
                                        break;
                                    }

                                    // A rejected parameter registration is only a warning.
                                    // Parameters are registered in the function before the
                                    // function itself is registered in the library.
                                    if (!Result.Members.RegisterIdentifier(Var, Result.PNazwa))
                                        Infos.ReportWarning(string.Format(CPDevShared.msg_c292, Var.Nazwa, Result.PNazwa, FileName));
                                }
                            }

                            // A rejected registration of the function in the library only produces
                            // a warning, and loading continues with the next item.
                            if (!this.Members.RegisterIdentifier(Result, PNazwa))
                                Infos.ReportWarning(string.Format(CPDevShared.msg_c293, Result.PNazwa, FileName));

                            break;
                        }

                    // Function blocks are read like functions, except that there is no return type
                    // and the parameter kinds map to the vv_FB_INPUT, vv_FB_OUTPUT and vv_FB_INOUT
                    // bits.
                    case "FBLK":
                        {
                            STFunctionBlock Result = new STFunctionBlock();
                            Result.SetParentCPD_Object(this);

                            child = element;

                            Result.PNazwa = string.Format("{0}.{1}", PNazwa, child.GetAttribute("name"));

                            Result.UserComment = child.GetCommentValue();

                            Result.DefinedSourceLanguage = (byte)ProgrammingLanguage.plST;
                            Result.EditorCompilerGUID = DefaultSTEditorProvider.GetEditorProvider().CPDevEditorGUID;

                            Result.IsCompiled = true;

                            Result.VirtualFolder = child.GetAttribute("virtualFolder");

                            foreach (XmlNode node3 in child.SelectNodes("PAR"))
                            {
                                XmlElement element3 = node3 as XmlElement;
                                if (element3 != null)
                                {
                                    STVariable Var = new STVariable();
                                    Var.PNazwa = string.Format("{0}.{1}", Result.PNazwa, element3.GetAttribute("name"));
                                    Var.VarTypeAsString = element3.GetAttribute("type").FromSTComp05TypeCompability();
                                    Var.SetParentCPD_Object(Result);
                                    Var.UserComment = element3.GetCommentValue();

                                    string kind = element3.GetAttribute("kind");
                                    switch (kind)
                                    {
                                        case "INPUT":
                                            Var.VarVisibility |= VAR_VISIBILITY.vv_FB_INPUT;
                                            break;

                                        case "OUTPUT":
                                            Var.VarVisibility |= VAR_VISIBILITY.vv_FB_OUTPUT;
                                            break;

                                        case "IN_OUT":
                                            Var.VarVisibility |= VAR_VISIBILITY.vv_FB_INOUT;
                                            break;

                                        default:
                                            Infos.ReportWarning(string.Format(CPDevShared.msg_c294, element3.GetAttribute("kind"), Result.PNazwa, FileName));
                                            break;
                                    }
                                    if (!Result.Members.RegisterIdentifier(Var, Result.PNazwa))
                                        Infos.ReportWarning(string.Format(CPDevShared.msg_c292, Var.Nazwa, Result.PNazwa, FileName));
                                }
                            }

                            if (!this.Members.RegisterIdentifier(Result, PNazwa))
                                Infos.ReportWarning(string.Format(CPDevShared.msg_c293, Result.PNazwa, FileName));

                            break;
                        }

                    case "VAR":
                        {
                            STVariable Result = new STVariable();

                            // Global variables are flagged with vv_EXP_VARIABLE and take their
                            // type from var_type. No comment or initial value is read for them.
                            Result.VarVisibility |= VAR_VISIBILITY.vv_EXP_VARIABLE;

                            child = element;
                            Result.PNazwa = string.Format("{0}.{1}", PNazwa, child.GetAttribute("name"));
                            Result.VarTypeAsString = child.GetAttribute("var_type").FromSTComp05TypeCompability();
                            Result.SetParentCPD_Object(this);
                            Result.DefinedSourceLanguage = (byte)ProgrammingLanguage.plST;
                            Result.EditorCompilerGUID = DefaultSTEditorProvider.GetEditorProvider().CPDevEditorGUID;

                            Result.IsCompiled = true;

                            Result.VirtualFolder = child.GetAttribute("virtualFolder");

                            if (!this.Members.RegisterIdentifier(Result, PNazwa))
                                Infos.ReportWarning(string.Format(CPDevShared.msg_c293, Result.PNazwa, FileName));

                            break;
                        }

                    // Programs carry only their name, comment and folder; no parameters are read.
                    case "PRG":
                        {
                            STProgram Result = new STProgram();
                            Result.SetParentCPD_Object(this);

                            child = element;

                            Result.PNazwa = string.Format("{0}.{1}", PNazwa, child.GetAttribute("name"));

                            Result.UserComment = child.GetCommentValue();

                            Result.DefinedSourceLanguage = (byte)ProgrammingLanguage.plST;
                            Result.EditorCompilerGUID = DefaultSTEditorProvider.GetEditorProvider().CPDevEditorGUID;

                            Result.IsCompiled = true;

                            Result.VirtualFolder = child.GetAttribute("virtualFolder");

                            if (!this.Members.RegisterIdentifier(Result, PNazwa))
                                Infos.ReportWarning(string.Format(CPDevShared.msg_c293, Result.PNazwa, FileName));

                            break;
                        }

                    case "ARRAY":
                        {
                            STArrayType Result = new STArrayType();

                            child = element;
                            Result.PNazwa = string.Format("{0}.{1}", PNazwa, child.GetAttribute("name"));
                            Result.UserComment = child.GetCommentValue();
                            Result.DefinedSourceLanguage = (byte)ProgrammingLanguage.plST;
                            Result.EditorCompilerGUID = DefaultSTEditorProvider.GetEditorProvider().CPDevEditorGUID;

                            Result.IsCompiled = true;

                            Result.VirtualFolder = child.GetAttribute("virtualFolder");

                            // An array is registered only when its Nazwa contains no question
                            // mark. One that does is still matched against its definition, but it
                            // is never added to Members or given a parent.
                            if (Result.Nazwa.IndexOf('?') == -1)
                            {
                                Result.SetParentCPD_Object(this);
                                if (!this.Members.RegisterIdentifier(Result, PNazwa))
                                    Infos.ReportWarning(string.Format(CPDevShared.msg_c293, Result.PNazwa, FileName));
                            }

                            
                            // The definition is searched from the document root, not from the
                            // item, under LIBRARY/LIB_BODY/ARRAYS/ARRAY. Names are compared
                            // case-insensitively under current-culture rules, and the first match
                            // wins.
                            XmlNodeList ArrayList = child.OwnerDocument.DocumentElement.SelectNodes("LIBRARY/LIB_BODY/ARRAYS/ARRAY");
                           
                            bool TypeFound = false;
                            XmlElement ChildArray = null;

                            foreach (XmlNode ArrayItem in ArrayList)
                            {
                                ChildArray = ArrayItem as XmlElement;

                                if(ChildArray != null)
                                {
                                    if (Result.Nazwa.Equals(ChildArray.GetAttribute("name"), StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        Result.TypeOfAsString = ChildArray.GetAttribute("ElementType");

                                        TypeFound = true;

                                        break;
                                    }
                                }
                            }

                            if (TypeFound)
                            {
                                // Levels are appended in document order, not sorted by their no
                                // attribute. Any attribute that fails to parse ends the whole load
                                // with an error, and the items registered so far stay in Members,
                                // including this array if it was registered above.
                                ArrayList = ChildArray.SelectNodes("LEVEL");
                                int outint;
                                foreach (XmlNode ArrayChild in ArrayList)
                                {
                                    XmlElement fChild = ArrayChild as XmlElement;

                                    if (!int.TryParse(fChild.GetAttribute("no"), out outint))
                                        return Infos.ReportError(string.Format(CPDevShared.Messages__Parser_E1E2, Result.PNazwa));

                                    // The level starts with zero bounds, which the following
                                    // TryParse calls overwrite in place.
                                    STArrayLevel Level = new STArrayLevel(outint, 0, 0);

                                    if (!int.TryParse(fChild.GetAttribute("LowBound"), out Level.LowBound))
                                        return Infos.ReportError(string.Format(CPDevShared.Messages__Parser_E1E3, Result.PNazwa));

                                    if (!int.TryParse(fChild.GetAttribute("UprBound"), out Level.UprBound))
                                        return Infos.ReportError(string.Format(CPDevShared.Messages__Parser_E1E4, Result.PNazwa));

                                    Result.Levels.Add(Level);
                                }

                                // Only the first INIT element supplies the initial value; any
                                // further ones are ignored.
                                ArrayList = ChildArray.SelectNodes("INIT");

                                if (ArrayList.Count > 0)
                                {
                                    Result.InitVal = CPD_Objs.ExtractTextContentEx(ArrayList[0]);
                                }
                            }
                            else
                            {
                                // A missing definition ends the load with an error, even though
                                // the array may already be registered above.
                                return Infos.ReportError(string.Format(CPDevShared.Messages__Parser_E1E5, Result.Nazwa, PNazwa));
                            }

                            break;
                        }

                    case "STRUCT":
                        {
                            string structname = element.GetAttribute("name");
                            STStructType Result = new STStructType(structname);
                            // The struct is built from the bare name and then given the qualified
                            // PNazwa, e.g. Utils.Point.
                            Result.PNazwa = string.Format("{0}.{1}", PNazwa, structname);


                            Result.UserComment = element.GetCommentValue();

                            Result.DefinedSourceLanguage = (byte)ProgrammingLanguage.plST;
                            Result.EditorCompilerGUID = DefaultSTEditorProvider.GetEditorProvider().CPDevEditorGUID;
                            
                            Result.IsCompiled = true;

                            Result.VirtualFolder = element.GetAttribute("virtualFolder");

                            if (Result.Nazwa.IndexOf('?') == -1)
                            {
                                Result.SetParentCPD_Object(this);

                                if (!this.Members.RegisterIdentifier(Result, PNazwa))
                                    Infos.ReportWarning(string.Format(CPDevShared.msg_c293, Result.PNazwa, FileName));
                            }

                            // Structs follow the array pattern: optional registration, then a
                            // definition lookup under LIBRARY/LIB_BODY/STRUCTS/STRUCT by
                            // case-insensitive name, then fields and an optional INIT.
                            XmlNodeList StructList = element.OwnerDocument.DocumentElement.SelectNodes("LIBRARY/LIB_BODY/STRUCTS/STRUCT");
                           
                            bool TypeFound = false;
                            XmlElement ChildArray = null;
                            foreach (XmlNode ArrayItem in StructList)
                            {
                                ChildArray = ArrayItem as XmlElement;

                                if(ChildArray != null)
                                {
                                    if (Result.Nazwa.Equals(ChildArray.GetAttribute("name"), StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        TypeFound = true;

                                        break;
                                    }
                                }
                            }

                            if (TypeFound)
                            {
                                // Fields are keyed by their no attribute so that they are ordered
                                // by number, not by position in the document. A repeated number
                                // keeps the first field and warns. For example, FIELD no=2 B, no=0
                                // A, no=2 C yields fields A then B, with a warning for C.
                                Dictionary<int, STVariable> FieldList = new Dictionary<int, STVariable>();
                                StructList = ChildArray.SelectNodes("FIELD");
                                foreach (XmlNode Field in StructList)
                                {
                                    XmlElement ff = Field as XmlElement;
                                    int outint;
                                    if (!int.TryParse(ff.GetAttribute("no"), out outint))
                                        return Infos.ReportError(string.Format(CPDevShared.Messages__Parser_E22D, Result.PNazwa));

                                    STVariable FieldVar = new STVariable();

                                    // Field names are stored unqualified, and field types exactly
                                    // as written, without the type-name conversion applied to
                                    // parameters and variables.
                                    FieldVar.PNazwa = ff.GetAttribute("name");
                                    FieldVar.VarTypeAsString = ff.GetAttribute("type");
                                    if (ff.HasAttribute("InitVal"))
                                        FieldVar.InitValue = ff.GetAttribute("InitVal");

                                    XmlNode comment = ff.SelectSingleNode("COMMENT");
                                    if (comment != null) 
                                        FieldVar.UserComment = comment.ExtractTextContentEx();

                                    if (!FieldList.ContainsKey(outint))
                                    {
                                        FieldList.Add(outint, FieldVar);
                                    }
                                    else
                                    {
                                        Infos.ReportWarning(string.Format(CPDevShared.msg_c377, outint));
                                    }
                                }

                                List<int> FieldNumbers = new List<int>(FieldList.Keys);
                                FieldNumbers.Sort();

                                // Clearing first discards any fields already present, so Fields
                                // holds exactly the numbered fields read from the file, in
                                // ascending number order.
                                Result.Fields.Clear();
                                foreach (int FieldNo in FieldNumbers)
                                {
                                    Result.Fields.Add(FieldList[FieldNo]);
                                }

                                StructList = ChildArray.SelectNodes("INIT");

                                if (StructList.Count > 0)
                                {
                                    Result.InitVal = CPD_Objs.ExtractTextContentEx(StructList[0]);
                                }
                            }
                            else
                            {
                                return Infos.ReportError(string.Format(CPDevShared.Messages__Parser_E1E5, Result.Nazwa, PNazwa));
                            }
                            
                            break;
                        }

                    case "STRING":
                        {
                            string strname = element.GetAttribute("name");
                            // String types are created with the fixed constructor arguments shown;
                            // no length or initial value is read from the item.
                            STBIStringType Result = new STBIStringType(strname, 255, "''");
                            Result.PNazwa = string.Format("{0}.{1}", PNazwa, strname);
                            Result.UserComment = element.GetCommentValue();

                            Result.DefinedSourceLanguage = (byte)ProgrammingLanguage.plST;
                            Result.EditorCompilerGUID = DefaultSTEditorProvider.GetEditorProvider().CPDevEditorGUID;

                            Result.IsCompiled = true;

                            Result.VirtualFolder = element.GetAttribute("virtualFolder");

                            if (Result.Nazwa.IndexOf('?') == -1)
                            {
                                Result.SetParentCPD_Object(this);

                                if (!this.Members.RegisterIdentifier(Result, PNazwa))
                                    Infos.ReportWarning(string.Format(CPDevShared.msg_c293, Result.PNazwa, FileName));
                            }
                            break;
                        }


                    default:
                        Infos.ReportWarning(string.Format(CPDevShared.msg_c295, element.GetAttribute("type"), PNazwa, FileName));
                        break;


                }
            }

            // Success means that no Error-kind message was added during this call, so warnings and
            // hints never fail a load. The early returns above bypass this check.
            return !Infos.Items.Skip(iFirstNewInfo).Any(li => li.Kind == CompilerReport.Error);
        }

        /// <summary>
        /// Finds the first member whose LNazwa matches LName, ignoring case under current-culture
        /// rules. It returns null when nothing matches or Members is empty.
        /// </summary>
        public override STIdentificator GetMember(string LName, bool LinkLevel)
        {
            int i = 0;
            STIdentificator Result = null;
            STIdentificator member = null;

            while ((i < this.Members.Lista.Count) && (Result == null))
            {
                member = this.Members.Lista[i];
                if (member.LNazwa.Equals(LName, StringComparison.CurrentCultureIgnoreCase))
                {
                    Result = member;
                }
                else
                {
                    i++;
                }
            }
            return Result;
        }

        /// <summary>
        /// Shows the library form modally in content-display mode for this package, and disposes
        /// the form before returning the dialog result.
        /// </summary>
        public override DialogResult ShowPropPage(Form parent)
        {
            TreeItems.CPD_LibraryForm form = new TreeItems.CPD_LibraryForm();

            form.Item = this;
            form.Text = "W³aœciwoœci biblioteki";
            // The object list borrows the main form's notifier icons, so the form depends on the
            // main form already existing.
            form.lvObjects.SmallImageList = CPDev.Program.MainForm.MessageNotiferIcons;
            form.WykOper = TreeItems.CPD_LibraryForm.CurrentOperation.coShowContentLib;

            DialogResult r = form.ShowDialog(parent);
            form.Dispose();
            return r;
        }

        /// <summary>
        /// Every package returns the same shared menu instance owned by the main form.
        /// </summary>
        public override ContextMenuStrip ReturnPopupMenu()
        {
            return Program.MainForm.pmLibraryPropertyCtx;
        }

        /// <summary>
        /// Joins the Nazwa of every member, in list order, with commas and no spaces, e.g. A,B,C.
        /// An empty library gives an empty string.
        /// </summary>
        public string CreateSelectedIdentifiersList()
        {
            StringBuilder sb = new StringBuilder();

            for(int i = 0; i < Members.Lista.Count; i++)
            {
                sb.Append(Members.Lista[i].Nazwa);
                // The separator is skipped after the last member, so no trailing comma appears.
                if (i < Members.Lista.Count - 1)
                    sb.Append(',');
            }
            return sb.ToString();
        }
    }

}
