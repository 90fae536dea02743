/*
 * Plain data holder pairing a command string with a boolean flag.
 */
namespace CPDev.CPD_Objects
{
	public class CPDShellCommand
	{
		public string command;
		public bool checkNonZeroReturn;
		
		public CPDShellCommand()
		{
		}
	}
}
