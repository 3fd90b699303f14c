/*
 * Gives the current Windows user an allow rule for full control on a directory. Change wraps the
 * work, and on any failure sends an error report that includes the path and shows a message
 * suggesting a restart with administrative rights.
 */
namespace VeldeDor.Utils
{
    class SetNTFSSettings
    {
        public SetNTFSSettings()
        {

        }

        public void Change(string Path)
        {
            try
            {
                ChangeNTFSSettings(Path, System.Security.AccessControl.FileSystemRights.FullControl, System.Security.AccessControl.AccessControlType.Allow);
            }
            catch (System.Exception ex)
            {
                Program.SendErrorMessage(ex, "Path: " + Path);
                string Caption = "Failed to change NTFS settings";
                string Message = "Please try to restart GuildStats.NET with administrative rights";
                System.Windows.Forms.MessageBox.Show(Message, Caption);
            }
        }

        private void ChangeNTFSSettings(string FileName, System.Security.AccessControl.FileSystemRights Rights, System.Security.AccessControl.AccessControlType ControlType)
        {
            System.IO.DirectoryInfo Info = new System.IO.DirectoryInfo(FileName);
            // Reads the directory's current ACL, so the new rule is added to the existing entries
            // and does not replace them.
            System.Security.AccessControl.DirectorySecurity Security = Info.GetAccessControl();
            System.Security.Principal.SecurityIdentifier Sid;
            // The identity is disposed once its user SID has been copied out.
            using (System.Security.Principal.WindowsIdentity CurrentIdentity = System.Security.Principal.WindowsIdentity.GetCurrent())
            {
                Sid = CurrentIdentity.User;
            }

            // This rule has no inheritance flags, so it applies only to the directory itself and
            // not to files or subfolders. The change is saved only by SetAccessControl below.
            Security.AddAccessRule(new System.Security.AccessControl.FileSystemAccessRule(Sid, Rights, ControlType));

            Info.SetAccessControl(Security);
        }
    }
}
