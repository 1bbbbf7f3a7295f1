/*
 * Declares a one-method contract, refresh(), which MessageLayoutForm implements.
 */
namespace com.callevio.joy.candef
{
    public interface IMessageLayoutManager
    {
        void refresh();
    }
}
