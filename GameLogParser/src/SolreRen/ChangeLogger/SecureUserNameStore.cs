using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

using SolreRen.UtilityClasses;

namespace SolreRen.ChangeLogger
{
    /// <summary>
    /// Keeps a SimpleXML with the user name and password in ApplicationDataFile, protected for the
    /// current user (DPAPI on Windows, Mono's per-user key pair elsewhere), so only that user can read it back.
    /// </summary>
    public class SecureUserNameStore : IDisposable
    {
        private string  gApplicationDataFile;
        private bool    gHasError;
        private string  gErrorText;

        public string ApplicationDataFile
        {
            get { return gApplicationDataFile; }
            set { gApplicationDataFile = value; }
        }

        public bool HasError
        {
            get { return gHasError; }
        }

        public string ErrorText
        {
            get { return gErrorText; }
        }

        public void Encrypt(SimpleXML Content)
        {
            try
            {
                byte[] Data = ProtectedData.Protect(Encoding.UTF8.GetBytes(Content.ToString()), null, DataProtectionScope.CurrentUser);
                File.WriteAllText(gApplicationDataFile, Convert.ToBase64String(Data));
                gHasError = false;
            }
            catch (Exception e)
            {
                SetError(e);
            }
        }

        /// <summary>
        /// Gives an empty SimpleXML when the file can't be read or decrypted, with HasError set.
        /// </summary>
        public SimpleXML Decrypt()
        {
            SimpleXML Content = new SimpleXML();
            try
            {
                byte[] Data = ProtectedData.Unprotect(Convert.FromBase64String(File.ReadAllText(gApplicationDataFile)), null, DataProtectionScope.CurrentUser);
                Content.FromString(Encoding.UTF8.GetString(Data));
                gHasError = false;
            }
            catch (Exception e)
            {
                SetError(e);
            }
            return Content;
        }

        public void DeleteDataFile()
        {
            try
            {
                if (File.Exists(gApplicationDataFile) == true)
                    File.Delete(gApplicationDataFile);
            }
            catch (Exception e)
            {
                SetError(e);
            }
        }

        public void Dispose()
        {
            gApplicationDataFile = null;
        }

        private void SetError(Exception e)
        {
            gHasError = true;
            gErrorText = e.Message;
        }
    }
}
