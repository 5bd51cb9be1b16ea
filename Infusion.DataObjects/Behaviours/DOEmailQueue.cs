namespace Infusion.DataObjects
{
    using System;

    /// <summary>An e-mail waiting in the queue: Send marks it to go out, Tagged marks it for deletion.</summary>
    public class DOEmailQueue : DOBase
    {
        private bool send;
        private bool tagged;

        public int Id { get; set; }

        public string Recipient { get; set; }

        public string Subject { get; set; }

        public DateTime Created { get; set; }

        public bool Send
        {
            get { return send; }
            set { SetField(ref send, value); }
        }

        /// <summary>Ticked by the user on the screen only; never stored.</summary>
        public bool Tagged
        {
            get { return tagged; }
            set { SetField(ref tagged, value); }
        }
    }
}
