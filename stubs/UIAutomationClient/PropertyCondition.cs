// Stand-in for UIAutomationClient's PropertyCondition: 002's QUIAutomation holds two in static fields, so Mono loads
// the type with every band; here there is no UI Automation tree for a condition to match.
namespace System.Windows.Automation {
    public class Condition {
    }

    public class PropertyCondition : Condition {
    }
}
