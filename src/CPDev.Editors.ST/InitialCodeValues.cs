/*
 * Builds starting Structured Text source for a new function, function block or program by
 * inserting the item name into fixed templates that use CRLF line breaks.
 */
namespace CPDev.Editors.ST
{
    public static class InitialCodeValues
    {
        public static string PrepareInitialFunctionCode(string ItemName)
        {
            // The name appears twice, as the function header and as the assignment target that
            // sets the INT return value to 0.
            return string.Format("FUNCTION {0} : INT (*RET_TYPE*)\r\n VAR_INPUT\r\n END_VAR\r\n\r\n {0} := 0; (*RET_VALUE*) \r\nEND_FUNCTION", ItemName);
        }

        public static string PrepareInitialFunBlockCode(string ItemName)
        {
            return string.Format("FUNCTION_BLOCK {0}\r\nVAR_INPUT \r\nEND_VAR\r\nVAR_OUTPUT\r\nEND_VAR\r\n\r\nEND_FUNCTION_BLOCK\r\n", ItemName);
        }

        public static string PrepareInitialProgramCode(string ItemName)
        {
            return string.Format("PROGRAM {0}\r\n VAR_EXTERNAL (*$AUTO*) END_VAR\r\n \r\n VAR\r\n\r\n END_VAR\r\n\r\nEND_PROGRAM", ItemName);
        }
    }
}
