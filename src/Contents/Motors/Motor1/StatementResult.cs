namespace Contents.Motors.Motor1
{
    /// <summary>
    /// The answer boxes of motor 1, in the order of their indexes (0 to 3).
    /// </summary>
    public enum StatementResult
    {
        Button1,
        Button2,
        Button3,
        Button4
    }
}
