/*
 * Shows a found update and reports the user's choice: the caller sets the versions, text, URL and
 * whether skipping is allowed, shows the form, then reads SkipUpdate after it closes. Get update
 * opens the URL and exits the whole application, Skip this version sets SkipUpdate and closes, and
 * Cancel only closes.
 */
using System;
using System.Windows.Forms;

namespace SolreRen.AutomaticUpdateSystems
{
    public partial class UpdateFrom : Form
    {
        private bool gSkipUpdate;
        private string gUpdateURL;

        public UpdateFrom()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only the setter is overridden, so reading Text returns the prefixed string; the
        /// designer's own assignment also passes through here, giving "Update found for - Update
        /// found" until a caller sets it.
        /// </summary>
        public override string Text
        {
            set
            {
                base.Text = "Update found for - " + value;
            }
        }

        public string UpdateText
        {
            get { return tbUpdateText.Text; }
            set { tbUpdateText.Text = value; }
        }

        public ExVersion NewVersion
        {
            set
            {
                lNewVersion.Text = "New version: " + value;
            }
        }

        public ExVersion CurrentVersion
        {
            set
            {
                lCurrentVersion.Text = "Current version: " + value;
            }
        }

        public bool SkipUpdatePosible
        {
            get{ return bSkipUpdate.Visible; }
            set{ bSkipUpdate.Visible = value; }
        }

        /// <summary>
        /// Starts false and becomes true only through the skip button; Cancel or closing the window
        /// leaves it unchanged.
        /// </summary>
        public bool SkipUpdate
        {
            get { return gSkipUpdate; }
            set { gSkipUpdate = value; }
        }

        public string UpdateURL
        {
            get { return gUpdateURL; }
            set { gUpdateURL = value; }
        }

        /// <summary>
        /// Accepts only absolute http or https addresses, so a relative path or a file URI is never
        /// handed to Process.Start.
        /// </summary>
        private static bool IsWebURL(string URL)
        {
            Uri uri;
            if (!Uri.TryCreate(URL, UriKind.Absolute, out uri))
                return false;

            return uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps;
        }

        /// <summary>
        /// Application.Exit runs even when the URL is rejected and nothing is opened.
        /// </summary>
        private void bGetUpdate_Click(object sender, System.EventArgs e)
        {
            //Go to the url and get the update
            if (IsWebURL(gUpdateURL))
                System.Diagnostics.Process.Start(gUpdateURL);

            //Close
            Application.Exit();
           
        }

        private void bSkipUpdate_Click(object sender, System.EventArgs e)
        {
            gSkipUpdate = true;
            Close();
        }

        private void bCancel_Click(object sender, System.EventArgs e)
        {
            Close();
        }

        private void llReadAboutUpdate_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {

            if (IsWebURL(gUpdateURL))
                System.Diagnostics.Process.Start(gUpdateURL);

        }
    }
}
