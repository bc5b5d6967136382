namespace WebGLBridge.Strategy
{
    /// <summary>
    /// Each implementation handles one kind of JSON message from the page. The returned flag
    /// reports whether that message was handled.
    /// </summary>
    public interface IWebGLBridgeStrategy
    {
        /// <summary>
        /// Interprets a Jsonified object with several fields to call some method with such arguments.
        /// </summary>
        /// <param name="inputAsJson">A Jsonified object with several fields.</param>
        bool ManageInput(string inputAsJson);
    }
}
