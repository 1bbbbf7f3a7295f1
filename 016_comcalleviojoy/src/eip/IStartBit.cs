namespace com.callevio.joy.eip
{
    /// <summary>
    /// Anything placed at a bit position inside an assembly.
    /// </summary>
    public interface IStartBit
    {
        int StartBit { get; set; }
    }
}
