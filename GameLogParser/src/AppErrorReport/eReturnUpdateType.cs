/*
 * Three outcomes of an update check: none, application, or information.
 */
namespace AppErrorReport
{
    public enum eReturnUpdateType
    {
        NoUpdate,
        ApplicationUpdate,
        InformationUpdate,
    }
}
