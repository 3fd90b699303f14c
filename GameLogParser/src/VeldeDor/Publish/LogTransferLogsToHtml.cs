/*
 * Renders logs to HTML with names taken from a LogTransferClient's entity and ability lists.
 * SetLogTransfer must be called before any name lookup.
 */
#region "Imports"
using System;
using System.Net.Sockets;
using System.Windows.Forms;
#endregion

namespace VeldeDor.Publish
{
    class LogTransferLogsToHtml : GuildStats_Shared_All.Logs.LogsToHtml
    {
        private LogTransferClient gLogTransfer = null;
        #region "Methods"
        public void SetLogTransfer(LogTransferClient LogTransfer)
        {
            this.gLogTransfer = LogTransfer;
        }

        /// <summary>
        /// Because this uses 'new' instead of override, a call through a base-class reference skips
        /// it and keeps the client reference.
        /// </summary>
        public new void Dispose()
        {
            base.Dispose();
            this.gLogTransfer = null;
        }

        public override string GetEntityName(GuildStats_Shared_All.stEntityInfo EntInfo)
        {
            return (gLogTransfer.EntityList[EntInfo.EntIndex].EntName);
        }

        public override string GetAbilityName(int Index)
        {
            return (gLogTransfer.AbilityList[Index].AbilityName);
        }
        #endregion
    }
}
