/*
 * Declares an empty context class with a parameterless constructor only.
 */
namespace com.callevio.joy.eip.LibScripter
{
    public class ScritpContext
    {


        public ScritpContext()
        {
        }




    }

}
