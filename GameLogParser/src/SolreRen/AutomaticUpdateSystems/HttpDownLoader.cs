/*
 * Downloads one HTTP resource on a background thread, either into a byte array or into a local
 * file, and reports the outcome through the error and done callbacks along with the client ID.
 * Download and DownloadFile reset state with ClearGlobalVariables, record the target and start
 * DownloadWorker. DownloadWorker opens the request, picks a buffering strategy from the response's
 * content length, reads in a loop, and finishes by writing the file or copying the memory buffer.
 * The caller and the worker thread share the instance fields. Stop raises a flag that the loop
 * checks before each read, and Dispose marks the status Disposing so that no callback fires
 * afterwards.
 */
using System;
using System.Linq;
using System.Net;
using System.IO;
using System.Threading;
using System.Net.Cache;


namespace SolreRen.AutomaticUpdateSystems
{
    /// <summary>
    /// The fields hold the state of the most recent download, and a new call to Download or
    /// DownloadFile resets them through ClearGlobalVariables before it starts another worker
    /// thread.
    /// </summary>
    public class HttpDownloader : IDisposable
    {
        /// <summary>
        /// Size of each read when the body is streamed, and the initial capacity of the
        /// MemoryStream used when the length is unknown.
        /// </summary>
        private const int           BufferSize = 2048;
        /// <summary>
        /// Result of the last download. Once it is set to Disposing, ClearGlobalVariables keeps
        /// that value, and both FireErrorCB and the success path skip their callbacks.
        /// </summary>
        private eDownloadStatus     gDownloadStatus;
        private bool                gSkipDownloadCache;
        private Thread              gWorkerThread;
        /// <summary>
        /// True only for a memory download whose response has no content length (-1). Chunks then
        /// go into gBuffer and are copied to gDownloadedContent at the end.
        /// </summary>
        private bool                gWriteToMemoryBuffer = false;
        private bool                gIsWorking;
        private int                 gClientID;
        private MemoryStream        gBuffer;
        /// <summary>
        /// For a known length this is a pre-sized array that the reads fill directly. For an
        /// unknown-length memory download it is the copy of gBuffer made at the end or on error.
        /// </summary>
        private byte[]              gDownloadedContent;
        private string              gLocalFile;
        private string              gRemoteURL;
        private bool                gDownloadToMemory;
        /// <summary>
        /// Polled by DownloadWorker at the top of each loop pass. Stop sets it and
        /// ClearGlobalVariables clears it.
        /// </summary>
        private bool                gStopDownload;
        /// <summary>
        /// Request and response are kept in fields so that Stop can close them from the caller's
        /// thread while the worker is reading.
        /// </summary>
        private HttpWebRequest      gWebReq;
        private HttpWebResponse     gWebResp;

        public HttpDownloader()
        {
            // Random.Next excludes its upper bound, so the generated ID lies from 1 to
            // int.MaxValue - 1 and is never zero.
            gClientID = (new Random()).Next(1, int.MaxValue);
            gSkipDownloadCache = true;
        }

        public HttpDownloader(int ClientID)
        {
            gClientID = ClientID;
            gSkipDownloadCache = true;
        }
         
        /// <summary>
        /// Set to true when a download starts, and back to false on success, on error, by Stop and
        /// by Dispose.
        /// </summary>
        public bool IsWorking
        {
            get { return gIsWorking; }
            set { gIsWorking = value; }
        }

        public eDownloadStatus DownloadStatus
        {
            get { return gDownloadStatus; }
            set { gDownloadStatus = value; }
        }

        public String LocalFile
        {
            get { return gLocalFile; }
            set { gLocalFile = value; }
        }

        public int ClientID
        {
            get { return gClientID; }
            set { gClientID = value; }
        }

        public bool SkipDownloadCache
        {
            get { return gSkipDownloadCache; }
            set { gSkipDownloadCache = value; }
        }

        /// <summary>
        /// Stays null until a memory download finishes, or until an unknown-length one fails with
        /// partial data. Stop sets it back to null.
        /// </summary>
        public byte[] DownloadedContent
        {
            get { return gDownloadedContent; }
        }

        /// <summary>
        /// Returns as soon as the thread starts. The bytes are available in DownloadedContent once
        /// cbOnDoneWorking is called.
        /// </summary>
        public void Download(String FileURL)
        {
            // Must run before the fields below are set, because it resets gIsWorking,
            // gDownloadToMemory and the URL.
            ClearGlobalVariables();

            gIsWorking = true;
            gDownloadToMemory = true;
            gRemoteURL = FileURL;

            // The prefix is 18 characters, so a URL of 102 characters or more gives a name of at
            // least 120 and is replaced by the client ID.
            String ThreadName = "Download thread - " + FileURL;
            if (ThreadName.Length >= 120)
                ThreadName = "Download thread - " + gClientID;

            gWorkerThread = new Thread(new ThreadStart(DownloadWorker));
            gWorkerThread.Name = ThreadName;
            gWorkerThread.Start();
        }

        /// <summary>
        /// Same flow as Download but with a file target. The worker opens FilePath with
        /// FileMode.Create, which overwrites an existing file.
        /// </summary>
        public void DownloadFile(String FileURL, String FilePath)
        {
            ClearGlobalVariables();

            gIsWorking = true;
            gDownloadToMemory = false;
            gLocalFile = FilePath;
            gRemoteURL = FileURL;

            String ThreadName = "Download thread - " + FileURL;
            if (ThreadName.Length >= 120)
                ThreadName = "Download thread - " + gClientID;

            gWorkerThread = new Thread(new ThreadStart(DownloadWorker));
            gWorkerThread.Name = ThreadName;
            gWorkerThread.Start();
        }

        /// <summary>
        /// Disposing is set before Stop so that a worker which ends after this point does not
        /// invoke any callback. ClearGlobalVariables then leaves that status in place.
        /// </summary>
        public void Dispose()
        {
            gDownloadStatus = eDownloadStatus.Disposing;

            Stop();
            ClearGlobalVariables();
            gIsWorking  = false;
        }

        /// <summary>
        /// The worker sees gStopDownload before its next read and returns without a callback. The
        /// response and request are closed here, not by the worker.
        /// </summary>
        public void Stop()
        {
            gIsWorking = false;
            gBuffer = null;
            gWriteToMemoryBuffer = false;
            gStopDownload = true;
            gDownloadedContent = null;

            if (gWebResp != null)
                gWebResp.Close();

            if (gWebReq != null)
                gWebReq.Abort();
        }

        /// <summary>
        /// Resets per-download state only. The client ID, the cache flag, the request and response
        /// fields and a Disposing status are left untouched.
        /// </summary>
        private void ClearGlobalVariables()
        {
            if (gDownloadStatus != eDownloadStatus.Disposing)
                gDownloadStatus = eDownloadStatus.NoErrors;

            gBuffer = null;
            gWriteToMemoryBuffer = false;
            gIsWorking = false;
            gDownloadToMemory = false;
            gLocalFile = null;
            gRemoteURL = null;
            gDownloadedContent = null;
            gStopDownload = false;
        }

        /// <summary>
        /// Runs on the worker thread. Each failure path closes the response, aborts the request,
        /// closes the file writer where one exists and reports a distinct status through
        /// FireErrorCB.
        /// </summary>
        private void DownloadWorker()
        {
            BinaryWriter    WBinaryFileWriter = null;

            try
            {
                gWebReq = (HttpWebRequest)WebRequest.Create(gRemoteURL);
                // GetResponse blocks until the response headers arrive. HTTP error statuses
                // surface as a WebException, which is caught below.
                gWebResp = (HttpWebResponse)gWebReq.GetResponse();

                if (gSkipDownloadCache)
                    gWebReq.CachePolicy = new HttpRequestCachePolicy(HttpRequestCacheLevel.NoCacheNoStore);
            }
            catch (WebException e)
            {
                if (gWebResp != null)
                    gWebResp.Close();

                if (gWebReq != null)
                    gWebReq.Abort();


                // A 404 is recognised by finding "404" in the exception message text. Every other
                // WebException gives UnkownError.
                if (e.Status == WebExceptionStatus.ProtocolError && e.Message.IndexOf ("404") != -1)
                {
                    // Filen blev ikke fundet på server.
                    FireErrorCB ( eDownloadStatus.FileNotThere );
                    return;
                }

                FireErrorCB ( eDownloadStatus.UnkownError );
                return;
            }
            catch
            {
                if (gWebResp != null)
                    gWebResp.Close();

                if (gWebReq != null)
                    gWebReq.Abort();

                FireErrorCB ( eDownloadStatus.UnkownError );
                return;
            }

            // ContentLength is -1 when the server sends no length header, and every later branch
            // tests for that value.
            int ContentLength    = (int)gWebResp.ContentLength;
            int BytesGotten      = 0;
            bool AddContentToEof = false;
            byte[] ReadBuffer    = null;

            BinaryReader WResponseReader;
            FileStream   FS;

            try
            {
                // The local file is opened only for file downloads. Failure to open either stream
                // gives FailedToGetFileStream.
                WResponseReader = new BinaryReader(gWebResp.GetResponseStream());

                if (!gDownloadToMemory)
                {
                    FS = new FileStream(gLocalFile, FileMode.Create, FileAccess.Write);
                    WBinaryFileWriter = new BinaryWriter(FS);
                }
            }
            catch
            {
                if (gWebResp != null)
                    gWebResp.Close();

                if (gWebReq != null)
                    gWebReq.Abort();

                FireErrorCB(eDownloadStatus.FailedToGetFileStream);
                return;
            }

            // Hvis conten leng == -1 --> vi kender ikke file størrelsen.
            // længer end en Mb, omdiriger til Stream.

            if (ContentLength != -1 && ((ContentLength <= 1000000) || gDownloadToMemory))
            {
                // Taken for a known length of up to 1,000,000 bytes, or any known length when the
                // target is memory. The whole body is read into one array, and for a file it is
                // written after the loop. Example: a 500,000-byte file download takes this path,
                // while a 5,000,000-byte one streams in 2048-byte chunks.
                AddContentToEof = true;

                // Der download en mindre fil end 1 Mb : Hvis den er større end 1 Mb gemme der direktè i en file.
                gDownloadedContent = new byte[ContentLength];
            }
            else
            {
                // An unknown length with a memory target sets gWriteToMemoryBuffer; with a file
                // target each packet is written straight to the file.
                if (ContentLength == -1 && gDownloadToMemory)
                {
                    // Hvis vi ikke kender filen størrelse skriver vi til Memory Stream.
                    gWriteToMemoryBuffer = true;
                    // The MemoryStream grows past its initial 2048 bytes as chunks arrive.
                    gBuffer = new MemoryStream (BufferSize);                   
                }

                // Der skal download en stor file, gem denne i en file hver pakke i bufferen.
                ReadBuffer = new byte[BufferSize];
            }

            // The first read size is the smaller of ContentLength and BufferSize, or BufferSize
            // when the length is unknown. A length of 700 reads 700, and 5000 reads 2048. A length
            // of 0 reads 0 bytes, and the loop then exits at once with an empty array.
            int BytesToRead;
            if (ContentLength > BufferSize || ContentLength == -1)
                BytesToRead = BufferSize;
            else
                BytesToRead = ContentLength;

            while (true)
            {
                if (gStopDownload)
                {
                    CloseWriter(WBinaryFileWriter);
                    return;
                }

                int NumberOfBytesRead;

                if (AddContentToEof)
                {
                    try
                    {
                        // Reading at offset BytesGotten fills the array contiguously, and
                        // BytesToRead never exceeds the space left in it.
                        NumberOfBytesRead = WResponseReader.Read(gDownloadedContent, BytesGotten, BytesToRead);
                    }
                    catch
                    {
                        if (gWebResp != null)
                            gWebResp.Close();

                        if (gWebReq != null)
                            gWebReq.Abort();

                        CloseWriter(WBinaryFileWriter);
                        this.FireErrorCB(eDownloadStatus.FailedToReadFromRemoteSite);
                        return;
                    }
                }
                else
                {
                    try
                    {
                        NumberOfBytesRead = WResponseReader.Read(ReadBuffer, 0, BytesToRead);
                    }
                    catch
                    {
                        if (gWebResp != null)
                            gWebResp.Close();

                        if (gWebReq != null)
                            gWebReq.Abort();

                        CloseWriter(WBinaryFileWriter);
                        FireErrorCB(eDownloadStatus.FailedToReadFromRemoteSite);
                        return;
                    }


                    // A zero-byte read means the stream has ended, so there is nothing to write.
                    if (NumberOfBytesRead != 0)
                    {
                        try
                        {
                            if (gWriteToMemoryBuffer)
                                gBuffer.Write(ReadBuffer, 0, NumberOfBytesRead);
                            else
                                WBinaryFileWriter.Write(ReadBuffer, 0, NumberOfBytesRead);
                        }
                        catch
                        {
                            if (gWebResp != null)
                                gWebResp.Close();

                            if (gWebReq != null)
                                gWebReq.Abort();

                            CloseWriter(WBinaryFileWriter);
                            FireErrorCB(eDownloadStatus.FailedToWriteToLocalFile);
                            return;
                        }
                    }
                }

                BytesGotten += NumberOfBytesRead;

                // The stream ended before the announced length was reached. For example, with
                // ContentLength 5000 and only 4096 bytes received, this counts as a read failure.
                if (NumberOfBytesRead == 0 && ContentLength != -1 && BytesGotten != ContentLength)
                {
                    if (gWebResp != null)
                        gWebResp.Close();

                    if (gWebReq != null)
                        gWebReq.Abort();

                    CloseWriter(WBinaryFileWriter);
                    FireErrorCB(eDownloadStatus.FailedToReadFromRemoteSite);
                    return;
                }

                // Normal exit: every byte of a known length has arrived, or the stream of an
                // unknown length has ended.
                if (BytesGotten == ContentLength || NumberOfBytesRead == 0)
                    break;

                // The next read is the remainder, capped at BufferSize. For 5000 bytes the reads
                // are 2048, 2048, then 904.
                BytesToRead = ContentLength - BytesGotten;

                if (BytesToRead > BufferSize || ContentLength == -1)
                    BytesToRead = BufferSize;
            }

            // Only file downloads reach this block. A small known-length body still sits in
            // gDownloadedContent and is written in one call before the writer is flushed and
            // closed.
            if (!gDownloadToMemory)
            {
                try
                {
                    if (AddContentToEof)
                        WBinaryFileWriter.Write(gDownloadedContent, 0, gDownloadedContent.Length);

                    WBinaryFileWriter.Flush();
                    WBinaryFileWriter.Close();
                }
                catch
                {
                    if (gWebResp != null)
                        gWebResp.Close();

                    if (gWebReq != null)
                        gWebReq.Abort();

                    CloseWriter(WBinaryFileWriter);
                    FireErrorCB(eDownloadStatus.FailedToWriteToLocalFile);
                    return;
                }
            }
        
            // Clean up.

	        if (gWriteToMemoryBuffer)
	        {
		        // Unknown-length memory downloads expose their data only after this copy.
		        gDownloadedContent = gBuffer.ToArray ();
		        gBuffer.Close();
                gBuffer = null;
	        }

	        gWebResp = null;
            gWebReq = null;
            gIsWorking = false;

            // The success callback runs on this worker thread, not on the caller's thread.
            if (gDownloadStatus != eDownloadStatus.Disposing)
            {
                gDownloadStatus = eDownloadStatus.SuccesfullDownloaded;
                
                this.cbOnDoneWorking(gClientID);
            }

            return;
        }

        /// <summary>
        /// Does nothing while disposing. For an unknown-length memory download, the bytes received
        /// so far are kept in DownloadedContent before the callback runs on the worker thread.
        /// </summary>
        private void FireErrorCB(eDownloadStatus ET)
        {
            if (gDownloadStatus == eDownloadStatus.Disposing)
                return;

            if (gWriteToMemoryBuffer)
	        {
		        gDownloadedContent = gBuffer.ToArray ();
		        gBuffer.Close();
                gBuffer = null;
	        }

            gDownloadStatus = ET;
            gIsWorking      = false;

            this.cbOnError(gClientID, ET);
        }

        /// <summary>
        /// Accepts null, since memory downloads have no writer, and ignores any exception from
        /// Close.
        /// </summary>
        private static void CloseWriter(BinaryWriter Writer)
        {
            try
            {
                if (Writer != null)
                    Writer.Close();
            }
            catch
            {
            }
        }

        #region Events And Delegates

        private event dOnError eError;
        /// <summary>
        /// Setting the property replaces the stored handler rather than adding a new one.
        /// </summary>
        public dOnError cbOnError
        {
            get { return eError; }
            set { eError = value; }
        }
        public delegate void dOnError(int ClientID, eDownloadStatus ErrorType);

        private event dOnDoneWorking eDoneWorking;
        public dOnDoneWorking cbOnDoneWorking
        {
            set { eDoneWorking = value; }
            get { return eDoneWorking; }
        }
        public delegate void dOnDoneWorking(int ClientID);


        private event dOnProgressReports eProgressReports;
        public dOnProgressReports cbProgressReports
        {
            set { eProgressReports = value; }
            get { return eProgressReports; }
        }
        public delegate void dOnProgressReports(int ClientID, long BytesRead, long TotalBytes);

        /// <summary>
        /// NoErrors is set when a download starts, SuccesfullDownloaded when it completes, and
        /// Disposing by Dispose.
        /// </summary>
        public enum eDownloadStatus
        {
            SuccesfullDownloaded        = 0,
            NoErrors                    = 1,
            UnkownError                 = 2,
            FileNotThere                = 3,
            FailedToGetFileStream       = 4,
            FailedToReadFromRemoteSite  = 5,
            FailedToWriteToLocalFile    = 6,
            Disposing                   = 7,
        }

        #endregion
    }
}
