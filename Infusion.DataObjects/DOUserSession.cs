namespace Infusion.DataObjects
{
    /// <summary>The signed-in user's session.</summary>
    public class DOUserSession : DOBase
    {
        public DOUserSession(string userName, DOUserPreferenceContext userPreferenceContext)
        {
            UserName = userName;
            UserPreferenceContext = userPreferenceContext;
        }

        public string UserName { get; private set; }

        public DOUserPreferenceContext UserPreferenceContext { get; private set; }
    }

    /// <summary>The signed-in user's preferences.</summary>
    public class DOUserPreferenceContext : DOBase
    {
        /// <summary>Data-entry screens open as floating windows rather than as tabs.</summary>
        public bool System_DataEntryWindowsPopup { get; set; }

        /// <summary>The colour of each module (a colour name or #ARGB), for ModuleColour.</summary>
        public string Staff_ModuleColour { get; set; }

        public string Products_ModuleColour { get; set; }

        public string FixedAsset_ModuleColour { get; set; }

        public string Financials_ModuleColour { get; set; }

        public string Cashbook_ModuleColour { get; set; }
    }
}
