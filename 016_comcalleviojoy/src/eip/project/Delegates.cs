/*
 * Parameterless callback types for keyboard status changes and EIP project events.
 */
namespace com.callevio.joy.eip.project
{
    public delegate void KeyBoardStatusChange_Handler();
    public delegate void EIPProjectEvent_Handler();
}
