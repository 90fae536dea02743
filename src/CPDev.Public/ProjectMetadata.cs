/*
 * Plain data records that describe project variables, functions, function blocks and user types,
 * together with the flag and category enums they carry, as exchanged through the public plug-in
 * and code-completion interfaces. The structs hold only fields, so a default instance has null
 * strings and arrays and zero enum values.
 */
using System;

namespace CPDev.Public
{
    /// <summary>
    /// The values are single bits, so a parameter-kind bit can be combined with CtxHasInitValue in
    /// one VariableFlags value.
    /// </summary>
    [Flags]
    public enum VarVarFlags
    {
        CtxInputParameter = 0x10,
        CtxOutputParameter = 0x20,
        CtxInOutParameter = 0x40,
        CtxHasInitValue = 0x8000
    }

    public enum FuncImplType
    {
        BuiltIn_0 = 0,
        UserImplemented_1 = 1,
        InLineC_2 = 2
    }

    public enum VarTypeTypes
    {
        /// <summary>
        /// Each category has two names with the same value, so either spelling compares equal.
        /// </summary>
        BAT00 = 0, iecBasicType = 0,
        ALL01 = 1,
        STT02 = 2, iecStructuredType = 2,
        ALI04 = 4, iecTypeAlias = 4,
        FBK06 = 6,
        LIB07 = 7
    }

    public struct SCPDev_VarInfo
    {
        public string UserVarName;
        public string UserTypeName;
        public string PhysTypeName;
        public string Comment;
        public string UserInitValue;
        public string UserAddress;
        public string VirtualFolder;
        public VarVarFlags VariableFlags;
    }

    public struct SCPDev_FuncInfo
    {
        public string UserFuncName;
        public string PhysFuncName;
        public string UserReturnTypeName;
        public string Comment;
        public FuncImplType ImplMethod;
        public bool MultiArg;
        /// <summary>
        /// Null in a default-constructed value, so check it before enumerating.
        /// </summary>
        public SCPDev_VarInfo[] Parameters;
    }

    public struct SCPDev_FBlkInfo
    {
        public string PhysFBlkName;
        public string Comment;
        public SCPDev_VarInfo[] InputPar;
        public SCPDev_VarInfo[] InOutPar;
        public SCPDev_VarInfo[] OutputPar;
    }

    public struct SCPDev_TypeInfo
    {
        public string UserTypeName;
        public string Comment;
        public VarTypeTypes TypeCategory;
    }
}
