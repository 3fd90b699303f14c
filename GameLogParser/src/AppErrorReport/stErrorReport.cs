/*
 * One error report's details held as strings, with the inner exceptions gathered in a string
 * array.
 */
namespace AppErrorReport
{
    public struct stErrorReport
    {
        public string ApplicationName;
        public string ApplicationVersion;
        public string Execption;
        public string ExtraInformation;
        public string DateOfError;
        public string CultureOfMachine;
        public string[] InnerExecption;

    }
}
