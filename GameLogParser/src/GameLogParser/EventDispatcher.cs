/*
 * Runs queued delegate calls in order on one background thread named "Event Dispatcher". AddEvent
 * puts a delegate array and its arguments on a queue under a lock on the queue, and starts a
 * worker if none is running and Dispose has not been called. The worker takes one entry per pass
 * and invokes every delegate in it, discarding exceptions, then pumps Windows Forms messages.
 * Passes with an empty queue raise an idle counter; when it passes its limit the worker clears its
 * own reference and exits, and the next AddEvent starts a fresh thread.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;

namespace GameLogParser
{
    public class EventDispatcher
    {
        /// <summary>
        /// The Queue is guarded by a lock on itself; the flags are shared between threads without a lock.
        /// </summary>
        static Queue<EventToDispatch> gList = new Queue<EventToDispatch>();
        /// <summary>
        /// A null or dead thread here is how AddEvent knows it must start a new worker.
        /// </summary>
        static volatile Thread gWorker;
        static bool gKillWorker;
        /// <summary>
        /// Once set, AddEvent still queues events but never starts a worker again; nothing clears
        /// it.
        /// </summary>
        static bool gDisposing;

        public static void AddEvent(Delegate[] Del, object[] Parms)
        {
            EventToDispatch E = new EventToDispatch();
            E.Del = Del;
            if (Parms != null)
                E.Parms = Parms;

            lock (gList)
                gList.Enqueue(E);

            // No more after we call close
            if (gDisposing) 
                return;

            // Setup worker
            if (gWorker == null || gWorker.IsAlive == false)
            {
                // Must be cleared first: after an idle exit it is still true, and the new thread
                // would leave its loop at once.
                gKillWorker = false;
                gWorker = new Thread(TriggerEvents);
                gWorker.Name = "Event Dispatcher";
                gWorker.Start();
            }
        }

        public static void Dispose()
        {
            gDisposing = true;
            gKillWorker = true;
        }

        static void TriggerEvents()
        {
            // Setup worker
            int Timeout = 2000;
            // Stats
            int LoopCount = 0;
            int EventCount = 0;

            while (gKillWorker == false)
            {
                int Pending;
                lock (gList)
                    Pending = gList.Count;
                if (Pending == 0)
                {
                    // The counter starts at 2000 and is never reset when events arrive, so the
                    // worker exits on its 18001st empty pass overall, after about 18000 sleeps of
                    // 100 ms.
                    Timeout++;
                    if (Timeout > 20000)
                    {
                        // Clearing the reference lets the next AddEvent start a new worker.
                        gWorker = null;
                        gKillWorker = true;
                    }
                    else
                        Thread.Sleep(100);
                }
                else // There are items
                {
                    LoopCount++;
                    EventToDispatch Evnt;
                    lock (gList)
                        Evnt = gList.Dequeue();
                    // Foreach Event
                    foreach (Delegate D in Evnt.Del)
                    {
                        // A throwing delegate is swallowed, so the remaining delegates of the
                        // entry and the worker loop keep running.
                        try
                        {
                            EventCount++;

                            // Invoke
                            if (Evnt.Parms == null)
                                D.DynamicInvoke(new object[] { });
                            else
                                D.DynamicInvoke(Evnt.Parms);
                        }
                        catch { };
                    }

                    // Update
                    Application.DoEvents();
                }
            }
        }
    }
}
