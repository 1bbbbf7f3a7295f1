namespace com.callevio.joy.eip
{
    public delegate void AssemblyDetails_Updated(Assembly assembly);
    public delegate void EIPVariableDetails_Updated(EIPVariable variable);
    /// <summary>
    /// oldsize is the size in bits before the change.
    /// </summary>
    public delegate void EIPVariableSizeUpdate_Handler(EIPVariable variable, int oldsize);
    public delegate void EIPVariableStartBitUpdate_Handler(EIPVariable variable, int oldstartbit);
}
