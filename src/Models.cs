/*
 * Plain data classes passed between the form, its controls, the RabbitMQ queue and the chat bot,
 * with no behavior of their own. RabbitMsg is the JSON shape read from the outbox queue; the form
 * uses its ToId, ToName, SenderId, Id and Detail.Body. Outbox carries a queued send into the
 * outbox control, PsnRbt records a text after the page has sent it, and RsApi wraps the bot's
 * reply. TranslationText holds user-facing texts with English defaults, two of which are format
 * strings.
 */
using System;
using Sunny.UI;

namespace Obsalin
{
    /// <summary>A message between this tool and the CRM, sent as JSON through RabbitMQ.</summary>
    public class RabbitMsg
    {
        /// <summary>
        /// The CRM message id, which the outbox timer copies to Outbox.IdPesan.
        /// </summary>
        public long Id { get; set; }
        public long TenantId { get; set; }
        public string Secret { get; set; }
        public string Cmd { get; set; }
        public string Source { get; set; }
        /// <summary>
        /// Parsed into IdAgent with ToLong, so a non-numeric value gives 0.
        /// </summary>
        public string SenderId { get; set; }
        public string SenderName { get; set; }
        public string ToId { get; set; }
        public string ToName { get; set; }
        public Campaign Data { get; set; }
        /// <summary>
        /// When a message is queued for sending, only its Body is used; if Detail is absent, the
        /// message text is null.
        /// </summary>
        public CampaignResult Detail { get; set; }
        /// <summary>
        /// Not nullable, so it stays DateTime.MinValue when the JSON has no Created.
        /// </summary>
        public DateTime Created { get; set; }
        public CampaignContact Contact { get; set; }
    }

    public class Campaign
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public string Desc { get; set; }
        public int Status { get; set; }
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public int ChannelId { get; set; }
        public string ChannelNm { get; set; }
        public string AccountIds { get; set; }
        public string ListIds { get; set; }
        public string Tags { get; set; }
        public string Subject { get; set; }
        public int ShortLink { get; set; }
        public int BodyType { get; set; }
        public string Body { get; set; }
        public string BodyText { get; set; }
        public string BodyHtml { get; set; }
        public string Attachment { get; set; }
        public string DataExcel { get; set; }
        public string DataLookupBy { get; set; }
        public string ColumnExcel { get; set; }
    }

    public class CampaignResult
    {
        public long Id { get; set; }
        public long CampaignId { get; set; }
        public long ContactId { get; set; }
        public string Subject { get; set; }
        public int BodyType { get; set; }
        public string Body { get; set; }
        public int Status { get; set; }
        public string Tags { get; set; }
        public int IsRead { get; set; }
        /// <summary>
        /// ReadDate and Sent are nullable, so an unread or unsent result can be stored as null,
        /// while Created and Up always hold a date.
        /// </summary>
        public DateTime? ReadDate { get; set; }
        public DateTime Created { get; set; }
        public DateTime? Sent { get; set; }
        public DateTime Up { get; set; }
        public long ProcessBy { get; set; }
        public string Note { get; set; }
    }

    public class CampaignContact
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }
        public string ExtId { get; set; }
        public string Username { get; set; }
        public string AccesHash { get; set; }
    }

    /// <summary>The CRM account of this tool, with its chat bot.</summary>
    public class Account
    {
        public string Id { get; set; }
        /// <summary>
        /// Read from Bot_Active with bool.Parse, so only "true" or "false" in any letter case is
        /// accepted.
        /// </summary>
        public bool BotActive { get; set; }
        public string BotName { get; set; }
        public string BotEngine { get; set; }
        /// <summary>
        /// Of the bot fields, Chatbot keeps only the endpoint, the username and the password from
        /// its constructor.
        /// </summary>
        public string BotEndpoint { get; set; }
        public string BotChannel { get; set; }
        public string BotUsername { get; set; }
        public string BotPassword { get; set; }
        public string BotOptions { get; set; }
        public string Channel { get; set; }
    }

    public class AppUser
    {
        /// <summary>
        /// Set to 0 when TenantId in App.config is missing or not a number.
        /// </summary>
        public long TenantId { get; set; }
        public string Secret { get; set; }
    }

    public class Produk
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Image { get; set; }
        public string Url { get; set; }
        /// <summary>
        /// Price and Stock are nullable, so an unknown value can be told apart from a price of 0 or
        /// an empty stock.
        /// </summary>
        public decimal? Price { get; set; }
        public int? Stock { get; set; }
        public string Notes { get; set; }
    }

    /// <summary>
    /// Has no members; the form's SelectedIds list holds instances of it.
    /// </summary>
    public class IdNama
    {
    }

    /// <summary>A message this tool sent, kept until the page echoes it back.</summary>
    public class PsnRbt
    {
        public string IdSender { get; set; }
        public string IdAgent { get; set; }
        public long IdPesan { get; set; }
        /// <summary>
        /// True only when sendMessage received a dariCRM value of 1.
        /// </summary>
        public bool dariCRM { get; set; }
    }

    /// <summary>A message the CRM queued for this tool to send.</summary>
    public class Outbox
    {
        public string ToId { get; set; }
        public string ToName { get; set; }
        public string Message { get; set; }
        public long IdAgent { get; set; }
        public long IdPesan { get; set; }
        /// <summary>
        /// The outbox timer always sets this to 1 for entries taken from the RabbitMQ queue.
        /// </summary>
        public int DariCRM { get; set; }
    }

    /// <summary>
    /// One row of the inbox grid; the bound grid generates one column per property.
    /// </summary>
    public class InboxMessage
    {
        public DateTime Created { get; set; }
        public string Owner { get; set; }
        public string ContactId { get; set; }
        public string Text { get; set; }
        public string Type { get; set; }
    }

    /// <summary>
    /// T is not used by any member: Output is dynamic, and Chatbot stores the response body string
    /// in it.
    /// </summary>
    public class RsApi<T>
    {
        /// <summary>
        /// When true, ErrMsg holds either the HTTP status code with its reason phrase or an
        /// exception message.
        /// </summary>
        public bool IsError { get; set; }
        public string ErrMsg { get; set; }
        public dynamic Output { get; set; }
    }

    public class Log
    {
        public DateTime Created { get; set; }
        public string Title { get; set; }
        public string Message { get; set; }
    }

    public class Lead
    {
    }

    public class LeadTarget
    {
    }

    /// <summary>
    /// Interface texts; each default applies until something sets the property.
    /// </summary>
    public class TranslationText : BaseConfig<TranslationText>
    {
        /// <summary>The command of the menu's first test (see Test).</summary>
        public string Success { get; set; } = "CheckHargaModal";
        /// <summary>The command of the menu's second test (see Test).</summary>
        public string Fail { get; set; } = "CheckHargaFinal";
        public string DataDelete { get; set; } = "Delete data";
        public string DataDeleteAlert { get; set; } = "Delete all browser data and load the page again?";
        public string Successfully { get; set; } = "Successfully";
        /// <summary>
        /// Starts with a space, and ContactToBuy starts with a comma, so neither reads as a full
        /// sentence on its own.
        /// </summary>
        public string ToolTrial { get; set; } = " is not ready yet or is a trial. To buy ";
        public string ContactToBuy { get; set; } = ", contact us.";
        /// <summary>
        /// A format string: {0} is filled by string.Format, so with "Shopee Indonesia" it reads
        /// "Shopee Indonesia is disconnected."
        /// </summary>
        public string Disconnected { get; set; } = "{0} is disconnected.";
        public string ToolReady { get; set; } = "{0} is ready.";
        public string ReloadWait { get; set; } = "Reloading the page, please wait...";
    }
}
