// Stand-in for UIAutomationClient's conditions: 002's QUIAutomation holds two PropertyConditions in static fields,
// so Mono loads the type with every band; here there is no UI Automation tree for a condition to match.
namespace System.Windows.Automation {
    public class Condition {
    }

    public class PropertyCondition : Condition {
        public PropertyCondition(AutomationProperty property, object value) {
            Property = property;
            Value = value;
        }

        public AutomationProperty Property { get; }
        public object Value { get; }
    }
}
