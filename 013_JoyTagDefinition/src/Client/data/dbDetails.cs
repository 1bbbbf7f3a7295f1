/*
 * Declares dbDetails, an internal class with an empty constructor and no members.
 */
namespace Joy.TagDefinition.Client.data
{
    class dbDetails
    {
        public dbDetails()
        {

        }
    }
}
