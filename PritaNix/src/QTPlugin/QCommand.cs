namespace QTPlugin {
    /// <summary>
    /// The scripting commands a plugin can invoke. The values are those of the host's
    /// ScriptingCommand, to which the server casts them.
    /// </summary>
    public enum QCommand {
    }
}
