namespace PritaNix {
    /// <summary>
    /// The search text box of the option dialog and the bars: a text box with the clear button.
    /// </summary>
    internal class BanneredTextBox : TextBoxWithButton {
    }
}
