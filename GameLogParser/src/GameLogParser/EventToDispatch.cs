/*
 * Pairs an array of delegates with an object array of parameters.
 */
using System;

namespace GameLogParser
{
    struct EventToDispatch
    {
        public Delegate[] Del;
        public object[] Parms;
    }
}
