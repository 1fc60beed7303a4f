/*
 * An EventArgs carrying one string. It is set through the constructor and can only be read
 * afterwards.
 */
using System;

namespace manager2020.models
{
    public class StringEventArg : System.EventArgs
    {
        private readonly string val;

        public StringEventArg(string val)
        {
            this.val = val;
        }

        public string Val
        {
            get
            {
                return this.val;
            }
        }
    }
}
