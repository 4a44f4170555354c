// Stand-in for UIAutomationTypes' AutomationProperty: the property a UI Automation condition names.
namespace System.Windows.Automation {
    public class AutomationProperty {
        internal AutomationProperty(string programmaticName) {
            ProgrammaticName = programmaticName;
        }

        public string ProgrammaticName { get; }
    }
}
