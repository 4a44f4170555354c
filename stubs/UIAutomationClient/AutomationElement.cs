// Stand-in for UIAutomationClient's AutomationElement: the properties 002's conditions name.
namespace System.Windows.Automation {
    public sealed class AutomationElement {
        public static readonly AutomationProperty AutomationIdProperty = new AutomationProperty("AutomationElementIdentifiers.AutomationIdProperty");
        public static readonly AutomationProperty ClassNameProperty = new AutomationProperty("AutomationElementIdentifiers.ClassNameProperty");
    }
}
