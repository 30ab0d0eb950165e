/*
 * Reads the deployment settings from the appSettings section of App.config into static fields that
 * the form reads directly, for example the RabbitMQ connection values and Account. All values are
 * read together the first time App is used, in the order the fields are declared.
 */
using System.Configuration;

namespace Obsalin
{
    /// <summary>
    /// The deployment settings, read once from App.config.
    /// </summary>
    public static class App
    {
        /// <summary>
        /// ConfigurationManager.AppSettings returns null for a key that is absent, so any string
        /// field below can be null.
        /// </summary>
        private static string Setting(string key) => ConfigurationManager.AppSettings[key];

        public static AppSettings Cfg = new AppSettings();
        /// <summary>
        /// int.Parse throws on a missing or non-numeric value. Because this runs in the static
        /// initializer, the error surfaces as a TypeInitializationException on the first use of
        /// App. The same holds for RabbitExpired, ChannelId and the bool.Parse of Bot_Active.
        /// </summary>
        public static int Rabbit_Port = int.Parse(Setting("Rabbit_Port"));
        public static string Rabbit_UserName = Setting("Rabbit_UserName");
        public static string Rabbit_Password = Setting("Rabbit_Password");
        public static string Rabbit_VirtualHost = Setting("Rabbit_VirtualHost");
        public static int RabbitExpired = int.Parse(Setting("RabbitExpired"));
        public static string Queue_Web = Setting("Queue_Web");
        public static string Queue_Outbox = Setting("Queue_Outbox");
        public static int ChannelId = int.Parse(Setting("ChannelId"));
        public static string IdExtShopee = Setting("IdExtShopee");
        /// <summary>
        /// Unlike the int fields, TenantId falls back to 0 through ToLong when the value is missing
        /// or not a number; for example "abc" gives 0.
        /// </summary>
        public static AppUser CurrentUser = new AppUser { TenantId = Setting("TenantId").ToLong(0), Secret = Setting("Secret") };
        public static Account Account = new Account
        {
            Id = Setting("Account_Id"),
            Channel = Setting("Account_Channel"),
            BotActive = bool.Parse(Setting("Bot_Active")),
            BotName = Setting("Bot_Name"),
            BotEngine = Setting("Bot_Engine"),
            BotEndpoint = Setting("Bot_Endpoint"),
            BotChannel = Setting("Bot_Channel"),
            BotUsername = Setting("Bot_Username"),
            BotPassword = Setting("Bot_Password"),
            BotOptions = Setting("Bot_Options")
        };
    }
}
