/*
 * Builds the identifying data for update-service requests: a header carrying the current UTC time
 * and an agent record holding caller-supplied code, version, identifier, locale, language and
 * device count. The constructor resets the agent through Initialize. Each Set method then
 * overwrites only its own fields, so callers may fill values in any order before reading them back
 * with GetAgent. Each GetHeader call stamps a fresh time that does not depend on the agent state.
 */
using System;
using System.Globalization;

namespace GaldaLix.Model.Communication.UpdateWebServer
{
    /// <summary>
    /// Uses commonHeader servive part in WSDL.
    /// </summary>
    public class CommonHeader
    {
        /// <summary>Agent data.</summary>
        private Agent agent;

        //===========================================================================

        /// <summary>
        /// Constructor.
        /// </summary>
        public CommonHeader()
        {
            // Without this call the struct field would hold default values, leaving every string
            // null instead of empty.
            Initialize();
        }

        /// <summary>
        /// Initialize.
        /// </summary>
        public void Initialize()
        {
            // Calling Initialize again discards every previously set value; DeviceCount starts at
            // -1 so it differs from a count of zero that a caller may set.
            agent = new Agent
            {
                AgentCode        = string.Empty,
                AgentVersion     = string.Empty,
                AgentIdentifier  = string.Empty,
                AgentLocale      = string.Empty,
                AgentLanguage    = string.Empty,
                DeviceCount      = -1,
            };
        }

        /// <summary>
        /// HEADERブロック情報を取得する。
        /// </summary>
        /// <returns>HEADERブロックの情報</returns>
        public Header GetHeader()
        {
            // 'T' and 'Z' are not custom format specifiers, so they pass through as literal
            // characters around the UTC time, which carries no fractional seconds.
            return new Header
            {
                CreateDateTime = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture)
            };
        }

        /// <summary>
        /// Pass valiables from caller.
        /// </summary>
        /// <param name="agentCode">Agent code.</param>
        /// <param name="agentVersion">Agent version.</param>
        public void SetAgent(
            string agentCode,
            string agentVersion
        )
        {
            // Because agent is a field holding a struct, these assignments change the stored value
            // in place.
            agent.AgentCode      = agentCode;
            agent.AgentVersion   = agentVersion;
        }

        /// <summary>
        /// Set process language of update web server.
        /// </summary>
        /// <param name="id">Language to set.</param>
        public void SetLanguage(GaldaLix.Common.Localize.LanguageID id)
        {
            // Locale and language both derive from the same id, so they always change together.
            agent.AgentLocale   = UpdateWebServer.ConvertAgentLocale(id);
            agent.AgentLanguage = UpdateWebServer.ConvertAgentLanguage(id);
        }

        /// <summary>
        /// Pass valiables from caller.
        /// </summary>
        /// <param name="agentIdentifier">Agent GUID.</param>
        public void SetAgentIdentifier(
            string agentIdentifier
        )
        {
            agent.AgentIdentifier   = agentIdentifier;
        }

        /// <summary>
        /// Pass valiables from caller.
        /// </summary>
        /// <param name="agentDeviceCount">Project device count.</param>
        public void SetDeviceCount(
            int agentDeviceCount
        )
        {
            agent.DeviceCount    = agentDeviceCount;
        }

        /// <summary>
        /// Get Agent info.
        /// </summary>
        /// <returns>Agent info.</returns>
        public Agent GetAgent()
        {
            // Agent is a struct, so the caller receives a copy; editing it does not alter this
            // object's state.
            return agent;
        }

        // 構造体

        #pragma warning disable CA1815
        #pragma warning disable CA1034

        public struct Header
        {
            public string CreateDateTime { get; set; }
        }

        public struct Agent
        {
            public string AgentCode         { get; set; }
            public string AgentVersion      { get; set; }
            public string AgentIdentifier   { get; set; }
            public string AgentLocale       { get; set; }
            public string AgentLanguage     { get; set; }
            public int    DeviceCount       { get; set; }
        }

        #pragma warning restore CA1034
        #pragma warning restore CA1815
    }
}
