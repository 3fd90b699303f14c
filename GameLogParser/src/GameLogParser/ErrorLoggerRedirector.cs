/*
 * Relays error reports and status messages to whichever delegates are currently installed. Callers
 * set cbErrorReport and cbStateMessage. Any code then calls AddReport or AddStateMessage, which
 * run the stored chain, or do nothing if no chain is stored. The private events add and remove
 * handlers atomically on the same two fields.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace GameLogParser {
  public static class ErrorLoggerRedirector {
    public delegate void dErrorReport(Exception Ex,string Message);
    public delegate void dStateMessage(string Message);
    private static dErrorReport gErrorEvent;
    private static dStateMessage gStatusEvent;

    /// <summary>
    /// Each accessor rebuilds the chain from a snapshot and publishes it with CompareExchange. If
    /// another thread changed the field in the meantime, it retries from the new value, so
    /// concurrent subscribers do not drop each other's handlers.
    /// </summary>
    private static event dErrorReport eventErrorReport {
      add {
        dErrorReport gErrorEventTemp = gErrorEvent;
        dErrorReport gErrorEventCmp;
        do {
          gErrorEventCmp = gErrorEventTemp;
          dErrorReport gErrorEventNew = (dErrorReport)Delegate.Combine(gErrorEventCmp, value);
          gErrorEventTemp = Interlocked.CompareExchange(ref gErrorEvent, gErrorEventNew, gErrorEventCmp);
        } while(gErrorEventTemp != gErrorEventCmp);
      }
      remove {
        dErrorReport gErrorEventTemp = gErrorEvent;
        dErrorReport gErrorEventCmp;
        do {
          gErrorEventCmp = gErrorEventTemp;
          dErrorReport gErrorEventNew = (dErrorReport)Delegate.Remove(gErrorEventCmp, value);
          gErrorEventTemp = Interlocked.CompareExchange(ref gErrorEvent, gErrorEventNew, gErrorEventCmp);
        } while(gErrorEventTemp != gErrorEventCmp);
      }
    }
    
    /// <summary>
    /// Every handler in the chain receives the exception and the optional message in subscription
    /// order. With no handler installed, the report is dropped silently.
    /// </summary>
    public static void AddReport(Exception Ex,string Message=null) {
      if(gErrorEvent!=null) {
        gErrorEvent(Ex,Message);
      }
    }

    /// <summary>
    /// Assigning replaces the whole chain, including handlers added through the event accessors.
    /// Assigning null stops all error reporting.
    /// </summary>
    public static dErrorReport cbErrorReport {
      get { return gErrorEvent;  }
      set { gErrorEvent = value;  }
    }

    private static event dStateMessage eventStateMessage {
      add {
        dStateMessage gStatusEventTemp = gStatusEvent;
        dStateMessage gStatusEventCmp;
        do {
          gStatusEventCmp = gStatusEventTemp;
          dStateMessage gStatusEventNew = (dStateMessage)Delegate.Combine(gStatusEventCmp, value);
          gStatusEventTemp = Interlocked.CompareExchange(ref gStatusEvent, gStatusEventNew, gStatusEventCmp);
        } while(gStatusEventTemp != gStatusEventCmp);
      }
      remove {
        dStateMessage gStatusEventTemp = gStatusEvent;
        dStateMessage gStatusEventCmp;
        do {
          gStatusEventCmp = gStatusEventTemp;
          dStateMessage gStatusEventNew = (dStateMessage)Delegate.Remove(gStatusEventCmp, value);
          gStatusEventTemp = Interlocked.CompareExchange(ref gStatusEvent, gStatusEventNew, gStatusEventCmp);
        } while(gStatusEventTemp != gStatusEventCmp);
      }
    }

    public static void AddStateMessage(string Message) {
      if(gStatusEvent != null) {
        gStatusEvent(Message);
      }
    }

    /// <summary>
    /// Like cbErrorReport, assigning replaces every status handler at once.
    /// </summary>
    public static dStateMessage cbStateMessage {
      get { return gStatusEvent;  }
      set { gStatusEvent = value;  }
    }
  }
}
