using System.Diagnostics;

namespace Obsalin
{
    /// <summary>
    /// Plain settings holder. Every property is a direct get/set over its own private field, with
    /// no checks, so callers must keep each Min at or below its Max.
    /// </summary>
    public class AppSettings
    {
        /// <summary>
        /// Hides each backing field from the debugger so only the named property shows in watch
        /// windows.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string fi;
        public string Username { get => fi; set => fi = value; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string fj;
        public string Password { get => fj; set => fj = value; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int fk;
        public int IntervalIdleMin { get => fk; set => fk = value; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int fl;
        public int IntervalIdleMax { get => fl; set => fl = value; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int fm;
        public int IntervalNormalMin { get => fm; set => fm = value; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int fn;
        public int IntervalNormalMax { get => fn; set => fn = value; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int fo;
        public int IntervalFastMin { get => fo; set => fo = value; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int fp;
        public int IntervalFastMax { get => fp; set => fp = value; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool fq;
        public bool IsLoadImage { get => fq; set => fq = value; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int fr = 0;
        public int authTimeoutMs { get => fr; set => fr = value; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int fs = 0;
        public int qrRefreshIntervalMs { get => fs; set => fs = value; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int ft = 0;
        public int qrTimeoutMs { get => ft; set => ft = value; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int fu = 0;
        public int qrMaxRetries { get => fu; set => fu = value; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool fv = false;
        public bool restartOnAuthFail { get => fv; set => fv = value; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool fw = false;
        public bool takeoverOnConflict { get => fw; set => fw = value; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int fx = 0;
        public int takeoverTimeoutMs { get => fx; set => fx = value; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool fy = false;
        public bool bypassCSP { get => fy; set => fy = value; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string fz;
        public string Rabbit_HostName { get => fz; set => fz = value; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string ga;
        public string Rabbit_Domain { get => ga; set => ga = value; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int gb;
        public int JedaPembuatanLinkMin { get => gb; set => gb = value; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int gc;
        public int JedaPembuatanLinkMax { get => gc; set => gc = value; }

        /// <summary>
        /// Sets every default. It runs after the field initializers, so the values here are the
        /// ones that apply.
        /// </summary>
        public AppSettings()
        {
            IntervalIdleMin = 30;
            IntervalIdleMax = 60;
            IntervalNormalMin = 15;
            IntervalNormalMax = 30;
            // The fast range overlaps the normal one: fast is 10–30 and normal is 15–30, so both
            // share the same upper bound of 30.
            IntervalFastMin = 10;
            IntervalFastMax = 30;
            authTimeoutMs = 20000;
            qrRefreshIntervalMs = 20000;
            qrTimeoutMs = 20000;
            qrMaxRetries = 0;
            restartOnAuthFail = false;
            takeoverOnConflict = false;
            takeoverTimeoutMs = 0;
            bypassCSP = false;
            // Credentials start as empty strings rather than null.
            Username = "";
            Password = "";
            IsLoadImage = false;
            Rabbit_HostName = "localhost";
            Rabbit_Domain = "local";
            // Seconds between two outbox sends.
            JedaPembuatanLinkMin = 30;
            JedaPembuatanLinkMax = 60;
        }
    }
}
