using System;

namespace QuickStarterShared
{
    // The event arguments of the handlers in Type.cs; nothing raises them yet, so they carry no data.
    public class PassInfoEventArgs : EventArgs
    {
    }

    public class SectorInfoEventArgs : EventArgs
    {
    }

    public class WipeDoneEventArgs : EventArgs
    {
    }

    public class WipeErrorEventArgs : EventArgs
    {
    }
}
