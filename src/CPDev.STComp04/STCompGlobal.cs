using System;

namespace CPDev
{
    //delegte to content change handler
    public delegate void ContentChanged(CPDev.CPD_Objects.CPD_Objs Chg_obj);
    public delegate void EmptyNotifcation();
}

namespace CPDev.STComp04
{
    /// <summary>
    /// Each member has an explicit number, so reordering leaves the values unchanged; a new member
    /// must get an unused number.
    /// </summary>
    public enum STTypeCat
    {
        tcVariable = 0,
        tcUserFunction = 1,
        tcBuildInType = 2,
        tcArrayType = 3,
        tcStructType = 4,
        tcEnumType = 5,
        tcAliasType = 6,
        tcStringType = 7,
        tcFunctionBlock = 8,
        tcProgram = 9,
        tcBuildInFunction = 10,
        tcSysProc = 11,
        tcTask = 12,
        tcPackage = 13,
        tcCustomTypes = 14
    }  // TTypeCat


     
    public enum STStandardErrors
    {
        seUnexpEOF = 0, // EOF inside of comment
        seDuplicateIdentifier = 1, // double identifier declaration
        seRangeError = 2, // String EOL, Char const out of range
        seInvalidCharacter = 3
    } // STStandardErrors
    public enum CategoryType
    {
        ctINTType,
        ctREALType,
        ctSTRINGType,
        ctARRAYType,
        ctSTRUCTType,
        ctUnknownType,
        /// <summary>
        /// Numbered by position, so ctUINTType is 6 and ctFUNBLKType is 7; inserting a member above
        /// shifts every later value.
        /// </summary>
        ctUINTType,
        ctFUNBLKType
    } // CategoryType
    /// <summary>
    /// Values follow declaration order, so new token kinds go after ttVarLocDesc to keep existing
    /// numbers.
    /// </summary>
    public enum STTokenType
    {   //This enumeration is used in Eds
        ttIdentifier,     // Identifier
        ttImmConstant,        // Immidiate constant (number, string, enum element)
        ttKeyword,        // Reserved word
        ttInvalid,        // [ERROR] Character not belonging to CParser alphabet
        ttOperator,       // Operator
        ttDelimiter,      // Delimiter
        ttComment,        // comment
        ttUnknown,     // Undefined token (should NEVER be in token list outside compiler code)
        ttDirective,       // #include
        ttWhiteSpace,  // blank characters
        ttVarLocDesc
    }

} // CPDev.STComp04
