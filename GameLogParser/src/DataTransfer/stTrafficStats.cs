/*
 * Four 64-bit counters for data sent and received, in two forms each.
 */
namespace DataTransfer
{
    public struct stTrafficStats
    {
        public long RealDataSent;
        public long RealDataReceived;
        public long DataSent;
        public long DataReceived; 
    }
}
