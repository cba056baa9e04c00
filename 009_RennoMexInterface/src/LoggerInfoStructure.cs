/*
 * Holds one logger request record as a mutable value type. It carries function, source and data ID
 * codes plus the date and time the request refers to.
 */
namespace RennoMex.Interface
{
    #region Using directives

    using System;

    #endregion

    public struct LoggerInfoStructure
    {
        private int function;

        private int source;

        private int dataid;

        private DateTime datetime;

        public int Function
        {
            get
            {
                return this.function;
            }
            set
            {
                this.function = value;
            }
        }

        public int Source
        {
            get
            {
                return this.source;
            }
            set
            {
                this.source = value;
            }
        }

        public int DataId
        {
            get
            {
                return this.dataid;
            }
            set
            {
                this.dataid = value;
            }
        }

        public DateTime Datetime
        {
            get
            {
                return this.datetime;
            }
            set
            {
                this.datetime = value;
            }
        }

        /// <summary>
        /// Sets all four fields, as a struct constructor must. The implicit parameterless default
        /// leaves the ints at 0 and the time at DateTime.MinValue.
        /// </summary>
        public LoggerInfoStructure(int Func, int Src, int ID, DateTime dt)
        {
            this.function = Func;
            this.source = Src;
            this.dataid = ID;
            this.datetime = dt;
        }
    }
}
