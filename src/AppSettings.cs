/*
 * Holds the program's configurable values as plain read/write properties, each backed by a private
 * field. The fields carry DebuggerBrowsable(Never), so debugger variable windows hide them and
 * show only the properties. The constructor assigns a default to every property, so a new instance
 * is fully populated before any caller changes it. Setters store whatever they are given: no
 * range, order or null checks happen here.
 */
using System.Diagnostics;

namespace Obsalin
{
    public class AppSettings
    {
        /// <summary>
        /// The attribute on each backing field keeps the debugger from listing every value twice,
        /// once as the field and once as its property.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _username;
        public string Username { get => _username; set => _username = value; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _password;
        public string Password { get => _password; set => _password = value; }
        /// <summary>
        /// The Idle, Normal and Fast settings form Min/Max pairs. The defaults keep each Min at or
        /// below its Max, but the setters never enforce that order.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _intervalIdleMin;
        public int IntervalIdleMin { get => _intervalIdleMin; set => _intervalIdleMin = value; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _intervalIdleMax;
        public int IntervalIdleMax { get => _intervalIdleMax; set => _intervalIdleMax = value; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _intervalNormalMin;
        public int IntervalNormalMin { get => _intervalNormalMin; set => _intervalNormalMin = value; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _intervalNormalMax;
        public int IntervalNormalMax { get => _intervalNormalMax; set => _intervalNormalMax = value; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _intervalFastMin;
        public int IntervalFastMin { get => _intervalFastMin; set => _intervalFastMin = value; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _intervalFastMax;
        public int IntervalFastMax { get => _intervalFastMax; set => _intervalFastMax = value; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool _isLoadImage;
        public bool IsLoadImage { get => _isLoadImage; set => _isLoadImage = value; }
        /// <summary>
        /// The zero initializer runs before the constructor body, which then sets 20000, so a new
        /// instance reads 20000 here.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _authTimeoutMs = 0;
        public int authTimeoutMs { get => _authTimeoutMs; set => _authTimeoutMs = value; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _qrRefreshIntervalMs = 0;
        public int qrRefreshIntervalMs { get => _qrRefreshIntervalMs; set => _qrRefreshIntervalMs = value; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _qrTimeoutMs = 0;
        public int qrTimeoutMs { get => _qrTimeoutMs; set => _qrTimeoutMs = value; }

        /// <summary>
        /// The initializer and the constructor both give zero, so a new instance has a retry count
        /// of zero.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _qrMaxRetries = 0;
        public int qrMaxRetries { get => _qrMaxRetries; set => _qrMaxRetries = value; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool _restartOnAuthFail = false;
        public bool restartOnAuthFail { get => _restartOnAuthFail; set => _restartOnAuthFail = value; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool _takeoverOnConflict = false;
        public bool takeoverOnConflict { get => _takeoverOnConflict; set => _takeoverOnConflict = value; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _takeoverTimeoutMs = 0;
        public int takeoverTimeoutMs { get => _takeoverTimeoutMs; set => _takeoverTimeoutMs = value; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool _bypassCSP = false;
        public bool bypassCSP { get => _bypassCSP; set => _bypassCSP = value; }

        /// <summary>
        /// Both Rabbit strings start null from their field declarations. The constructor then sets
        /// them to "localhost" and "local".
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _rabbitHostName;
        public string Rabbit_HostName { get => _rabbitHostName; set => _rabbitHostName = value; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _rabbitDomain;
        public string Rabbit_Domain { get => _rabbitDomain; set => _rabbitDomain = value; }
        /// <summary>
        /// JedaPembuatanLink is another Min/Max pair, and its setters do no checking either.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _jedaPembuatanLinkMin;
        public int JedaPembuatanLinkMin { get => _jedaPembuatanLinkMin; set => _jedaPembuatanLinkMin = value; }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _jedaPembuatanLinkMax;
        public int JedaPembuatanLinkMax { get => _jedaPembuatanLinkMax; set => _jedaPembuatanLinkMax = value; }

        /// <summary>
        /// Every property is assigned here, overriding any field initializer, so this body alone
        /// decides the defaults.
        /// </summary>
        public AppSettings()
        {
            IntervalIdleMin = 30;
            IntervalIdleMax = 60;
            IntervalNormalMin = 15;
            IntervalNormalMax = 30;
            // The Fast range of 10 to 30 overlaps Normal's 15 to 30, and both end at 30.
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
            // Username and Password start as empty strings rather than null, so reading them on a
            // fresh instance never yields null.
            Username = "";
            Password = "";
            IsLoadImage = false;
            Rabbit_HostName = "localhost";
            Rabbit_Domain = "local";
            // Seconds between two outbox sends.
            JedaPembuatanLinkMin = 30;
            // With 30 and 60, the Max is double the Min, the same gap as the Idle pair.
            JedaPembuatanLinkMax = 60;
        }
    }
}
