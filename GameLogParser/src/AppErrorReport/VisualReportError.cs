/*
 * Modal dialog that SubmitError.SendErrorReport shows so the user can submit, cancel, view the
 * pending data or add a note. Its buttons only forward to callbacks the owner assigns before
 * ShowDialog, and the form holds no report data itself. It subscribes to the owner's completion
 * event and moves each result onto its own thread with Invoke. After a failure it re-enables
 * Submit; after a success it reports the outcome, optionally opens the returned link, and closes.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace AppErrorReport
{
   internal class VisualReportError : Form
   {
      private System.ComponentModel.IContainer components = null;
      private System.Windows.Forms.TextBox tbInfo;
      private System.Windows.Forms.Button bSubmit;
      private System.Windows.Forms.Button g_bCancel;
      private System.Windows.Forms.Button bShowError;
      private System.Windows.Forms.TextBox tbExtraInfo;

      private SubmitError gSubmitError;

      private event VoidCB gOnSubmitError;
      private event VoidCB gOnShowError;
      private event ParmString gOnExtraInfo;

      #region Public funksjoner

      /// <summary>
      /// Unhides the Show error button that InitializeComponent creates hidden, and subscribes to
      /// the owner's completion event so submission results reach this form.
      /// </summary>
      public VisualReportError(SubmitError iSB)
      {
         InitializeComponent();
         SetDefaultText();
         bShowError.Visible = true;

         gSubmitError = iSB;
         gSubmitError.cbDoneWithSubmition += OnSubmitionCompletion;
      }

      public ParmString cbOnExtraInfo { set { gOnExtraInfo = value; } }
      public VoidCB cbOnSubmitError { set { gOnSubmitError = value; }}
      public VoidCB cbOnShowError { set { gOnShowError = value; }}

      #endregion

      #region Private funksjoner

      protected override void Dispose(bool disposing)
      {
         if (disposing && (components != null))
         {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

      /// <summary>
      /// With a fixed border and no control box the title bar has no close button, leaving Cancel
      /// or a successful submission to close the window.
      /// </summary>
      private void InitializeComponent()
      {
         this.tbInfo = new System.Windows.Forms.TextBox();
         this.bSubmit = new System.Windows.Forms.Button();
         this.g_bCancel = new System.Windows.Forms.Button();
         this.bShowError = new System.Windows.Forms.Button();
         this.tbExtraInfo = new System.Windows.Forms.TextBox();
         this.SuspendLayout();
         // 
         // tbInfo
         // 
         this.tbInfo.Location = new System.Drawing.Point(12, 12);
         this.tbInfo.Multiline = true;
         this.tbInfo.Name = "tbInfo";
         this.tbInfo.ReadOnly = true;
         this.tbInfo.Size = new System.Drawing.Size(431, 113);
         this.tbInfo.TabIndex = 0;
         // 
         // bSubmit
         // 
         this.bSubmit.Location = new System.Drawing.Point(12, 156);
         this.bSubmit.Name = "bSubmit";
         this.bSubmit.Size = new System.Drawing.Size(89, 33);
         this.bSubmit.TabIndex = 1;
         this.bSubmit.Text = "&Submit";
         this.bSubmit.UseVisualStyleBackColor = true;
         this.bSubmit.Click += new System.EventHandler(this.g_bSubmit_Click);
         // 
         // g_bCancel
         // 
         this.g_bCancel.Location = new System.Drawing.Point(107, 156);
         this.g_bCancel.Name = "g_bCancel";
         this.g_bCancel.Size = new System.Drawing.Size(89, 33);
         this.g_bCancel.TabIndex = 2;
         this.g_bCancel.Text = "&Cancel";
         this.g_bCancel.UseVisualStyleBackColor = true;
         this.g_bCancel.Click += new System.EventHandler(this.g_bCancel_Click);
         // 
         // bShowError
         // 
         this.bShowError.Location = new System.Drawing.Point(354, 156);
         this.bShowError.Name = "bShowError";
         this.bShowError.Size = new System.Drawing.Size(89, 33);
         this.bShowError.TabIndex = 3;
         this.bShowError.Text = "Show &error";
         this.bShowError.UseVisualStyleBackColor = true;
         this.bShowError.Visible = false;
         this.bShowError.Click += new System.EventHandler(this.g_bShowError_Click);
         // 
         // tbExtraInfo
         // 
         this.tbExtraInfo.Location = new System.Drawing.Point(12, 131);
         this.tbExtraInfo.Name = "tbExtraInfo";
         this.tbExtraInfo.Size = new System.Drawing.Size(431, 20);
         this.tbExtraInfo.TabIndex = 4;
         this.tbExtraInfo.Text = "Any extra information you can provide would be useful";
         // 
         // VisualReportError
         // 
         this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.ClientSize = new System.Drawing.Size(455, 201);
         this.ControlBox = false;
         this.Controls.Add(this.tbExtraInfo);
         this.Controls.Add(this.bShowError);
         this.Controls.Add(this.g_bCancel);
         this.Controls.Add(this.bSubmit);
         this.Controls.Add(this.tbInfo);
         this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
         this.Name = "VisualReportError";
         this.Text = "Report Application error/crash";
         this.ResumeLayout(false);
         this.PerformLayout();

      }

      private void SetDefaultText()
      {
         tbInfo.Text = "The application has encountered a critical error, and need to close. "+
                  "Its recommended that you submit a crash report so product can be improved.";
         tbInfo.Text += "\r\nIf you submit this crash report, any information " +
                        "collected will be kept strictly confidential, it will NEVER be sold,traded or given away. The only "+
                        "information transmitted is from this application, and only the data related "+
                        "to the crash.";
         // Puts the caret at the end of the message with no text selected.
         tbInfo.Select(tbInfo.Text.Length, 0);
      }
      #endregion

      #region Private GUI funksjoner

      private void g_bCancel_Click(object sender, EventArgs e)
      {
         this.Close();
      }

      private void g_bSubmit_Click(object sender, EventArgs e)
      {
         // Must match the placeholder set in InitializeComponent exactly. An unchanged placeholder
         // adds nothing, while a cleared box still appends an empty note.
         if (tbExtraInfo.Text != "Any extra information you can provide would be useful" )
         {
            gOnExtraInfo(tbExtraInfo.Text );
         }
         // Stays disabled until a failure re-enables it, so one click starts one submission.
         bSubmit.Enabled = false;
         gOnSubmitError();
      }

      #endregion

      #region Private error report funksjoner

      /// <summary>
      /// Invoke runs the handler on the thread that owns this form, so message boxes and control
      /// changes happen there whatever thread raised the event.
      /// </summary>
      private void OnSubmitionCompletion(bool Succesfull)
      {
         if (Succesfull == false )
         {
            VoidCB cb = new VoidCB(SubmitionFailure);
            this.Invoke(cb );
         }
         else
         {
            VoidCB cb = new VoidCB(SubmitionSuccefull);
            this.Invoke(cb);
         }
      }

      /// <summary>
      /// The report files stay on disk after a failure, since deletion waits for an accepted reply.
      /// </summary>
      private void SubmitionFailure()
      {
         MessageBox.Show("There was a error trying to submit the error reports, you can "+
                         "try again if you want or close the application now. If you "+
                         "choose to close the application the error will be submited at a later point",
                         "Crash report summiting error");
         bSubmit.Enabled = true;
      }

      /// <summary>
      /// UpdateType was set from the reply before the completion event fired. Closing the form
      /// afterwards returns control from ShowDialog to SendErrorReport.
      /// </summary>
      private void SubmitionSuccefull()
      {
         eReturnUpdateType UpdateType =  gSubmitError.UpdateType;
         switch(UpdateType)
         {
            case eReturnUpdateType.InformationUpdate :
               {
                  string Caption = "Crash report submitted";
                  string Message = "Thank you for taking the time to submit this crash report, "+
                                   "this will help improve the product.\r\n\r\n"+
                                   "There is information on your spesfic problem do you want to read it?";
                  if (MessageBox.Show(Message, Caption, MessageBoxButtons.YesNo) == DialogResult.Yes)
                  {
                     StartURL(gSubmitError.UpdateURL);
                  }
               }
               break;
            case eReturnUpdateType.ApplicationUpdate :
               {
                  string Caption = "Crash report submitted";
                  string Message = "Thank you for taking the time to submit this crash report, " +
                                   "this will help improve the product.\r\n\r\n" +
                                   "There is a update to program, do you want to learn more or download it?";
                  if (MessageBox.Show(Message, Caption, MessageBoxButtons.YesNo) == DialogResult.Yes)
                  {
                     StartURL(gSubmitError.UpdateURL);
                  }
               }
               break;
            default :
               MessageBox.Show("Thank you for taking the time to submit this crash report, " +
                                 "this will help improve the product.","Crash report submitted");
               break;
         }
         this.Close();
      }

      /// <summary>
      /// Opens only absolute http or https links; anything else is thrown into the catch, which
      /// shows the raw link for the user to open by hand.
      /// </summary>
      private void StartURL(string UpdateURL)
      {
         try
         {
            Uri Link;
            if (!Uri.TryCreate(UpdateURL, UriKind.Absolute, out Link) ||
                (Link.Scheme != Uri.UriSchemeHttp && Link.Scheme != Uri.UriSchemeHttps))
            {
               throw new UriFormatException(UpdateURL);
            }
            System.Diagnostics.Process.Start(Link.AbsoluteUri);
         }
         catch
         {
            MessageBox.Show("For some reason starting the web browser failed, you have to " +
                            "open the link manually: " + gSubmitError.UpdateURL,
                            "Failed to start web browser");
         }
      }

      /// <summary>
      /// Shows the data currently queued for sending.
      /// </summary>
      private void g_bShowError_Click(object sender, EventArgs e)
      {
         gOnShowError();
      }

      #endregion

      #region Public Delegates

      /// <summary>
      /// Carries the user's note to SubmitError.cbOnExtraInfo.
      /// </summary>
      public delegate void ParmString( string ExtraInfo );
      public delegate void VoidCB();

      #endregion
   }
}
