/*
 * Lets a control with a checkbox resize that checkbox for a new DPI value.
 */
namespace PritaNix {
    interface IControlWithCheckbox {
        void RefreshCheckboxSize(int newDpi);
    }
}
