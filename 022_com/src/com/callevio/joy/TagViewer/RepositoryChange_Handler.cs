/*
 * Defines the callback that ConfigData raises when its Repository property is assigned.
 */
namespace com.callevio.joy.TagViewer
{
    /// <summary>
    /// Called on every assignment to Repository, even when the value is unchanged or null.
    /// </summary>
    public delegate void RepositoryChange_Handler(string repository);
}
