/*
 * Estimates transfer speed and remaining time from two byte-count samples. AddSample fills the
 * start slot first and overwrites the end slot on every later call. GetBytesPrSec turns the pair
 * into bytes per second at most about once a second, clears the pair and folds the result into a
 * running average. GetTimeLeft divides the remaining bytes by that speed when a fresh speed
 * exists, and otherwise counts the previous estimate down by wall-clock time.
 */
using System;
using System.Windows.Forms;

namespace  SolreRen.UtilityClasses
{
    public class TimeLeft
    {
        private SampleInfo      gStartSample;
        private SampleInfo      gEndSample;
        /// <summary>
        /// Minimum number of seconds since the last calculation before a new speed is computed.
        /// </summary>
        private const int       gMinSampleTime  = 1;
        /// <summary>
        /// Weight of the old average in the running average: new = (30 * old + current) / 31.
        /// </summary>
        private const int       gBestSampleTime = 30;
        private long            gLastBytesPrSec;
        private DateTime        gLastAvrCalculationTime;
        private DateTime        gLastTimeLeftGotten;
        private int             gLastSecoundsSample;
        /// <summary>
        /// Set when GetBytesPrSec computes a fresh speed, and cleared by GetTimeLeft after it uses
        /// that speed.
        /// </summary>
        private bool            gUpdateTimeLeft;
        private TimeSpan        gTempTimeSpan = new TimeSpan();
        /// <summary>
        /// Integer running average. For example, old 0 and current 3100 give 3100 / 31 = 100.
        /// </summary>
        private long            gAvrSpeedCalculation;

        private struct SampleInfo
        {
            public long     Sample;
            public DateTime SampleTime;
            public bool     SampleAdded;
        }

        public TimeLeft()
        {
            gStartSample               = new SampleInfo();
            gEndSample                 = new SampleInfo();

            gLastSecoundsSample        = 0;

            gStartSample.SampleAdded   = false;
            gEndSample.SampleAdded     = false;

            this.ClearSampleList();
        }

        public void AddSample(long NewSample)
        {
            if ( ! gStartSample.SampleAdded )
            {
                gStartSample.Sample       = NewSample;
                gStartSample.SampleTime   = DateTime.Now;
                gStartSample.SampleAdded  = true;
            }
            else
            {
                gEndSample.Sample         = NewSample;
                gEndSample.SampleTime     = DateTime.Now;
                gEndSample.SampleAdded    = true;
            }
        }

        public void ClearSampleList()
        {
            // Clearing also restarts the clock used by the one-second gate in GetBytesPrSec.
            gEndSample.Sample     = long.MinValue;
            
            gLastAvrCalculationTime     = DateTime.Now;

            gStartSample.SampleAdded  = false;
            gEndSample.SampleAdded    = false;
        }

        public long GetBytesPrSec()
        {           
            if (gEndSample.SampleAdded && gStartSample.SampleAdded)
            {
                TimeSpan tSpan1 = DateTime.Now - gLastAvrCalculationTime;

                // Calls within about a second of the last clear return the cached speed.
                if(tSpan1.TotalSeconds <= gMinSampleTime)
                    return gLastBytesPrSec;
            }
            else
                return gLastBytesPrSec;

            TimeSpan tSpan2 = (gEndSample.SampleTime - gStartSample.SampleTime);
    
            int TotalSecounds = ((int)tSpan2.TotalSeconds);

            // A zero byte count in the end sample, or under one whole second between the samples,
            // keeps the previous speed.
            if (gEndSample.Sample == 0 || TotalSecounds == 0)
                return gLastBytesPrSec;

            // Example: a start of 10,000 bytes and an end of 40,000 bytes three seconds later
            // gives 10,000 B/s. The seconds are truncated to whole numbers.
            long CurrentValue_BytesPrSec = (gEndSample.Sample - gStartSample.Sample) / TotalSecounds;
            
            this.ClearSampleList();

            gLastBytesPrSec    = CurrentValue_BytesPrSec;
            gUpdateTimeLeft = true;

            // Avr Calculation
            gAvrSpeedCalculation  = (gBestSampleTime * gAvrSpeedCalculation + CurrentValue_BytesPrSec) / (gBestSampleTime + 1);

            return gLastBytesPrSec;
        }

        /// <summary>
        /// Returns the running average kept by GetBytesPrSec.
        /// </summary>
        public long GetAvrBytesPrSec()
        {
            TimeSpan tSpan = (gEndSample.SampleTime - gStartSample.SampleTime);

            int Secounds = (int)tSpan.TotalSeconds;
            
            if ( Secounds == 0 || Secounds <= 1)
                return gAvrSpeedCalculation;

            return gAvrSpeedCalculation;
        }

        public TimeSpan GetTimeLeft(long BytesLeft)
        {
            long LocalBytesPrSec = this.GetBytesPrSec();

            if (LocalBytesPrSec == 0)
                return new TimeSpan ( 0 , 0 , 0 );

            if (gUpdateTimeLeft)
            {
                // Example: 1,000,000 bytes left at 10,000 B/s gives 100 s. A quotient beyond int
                // range makes Convert.ToInt32 throw an OverflowException.
                int Secounds = ((Convert.ToInt32(BytesLeft / LocalBytesPrSec)));

                if (Secounds == 0)
                    return new TimeSpan(0, 0, 0);

                if (gLastSecoundsSample != 0)
                {
                    gLastSecoundsSample = 0;
                    gLastSecoundsSample += Secounds;
                    gLastSecoundsSample /= 1;
                }
                else
                    gLastSecoundsSample = Secounds;

                gTempTimeSpan = new TimeSpan ( 0 , 0 , gLastSecoundsSample );
            }
            else
            {
                // Without a fresh speed, the estimate drops by the whole seconds elapsed since the
                // last call. For example, 100 s followed by a call 5 s later gives 95 s.
                gTempTimeSpan = DateTime.Now - gLastTimeLeftGotten;

                gLastSecoundsSample -= (int)gTempTimeSpan.TotalSeconds;

                gTempTimeSpan = new TimeSpan ( 0 , 0 , gLastSecoundsSample );
            }

            gUpdateTimeLeft = false;
            gLastTimeLeftGotten = DateTime.Now;

            return gTempTimeSpan;
        }
    }
}
