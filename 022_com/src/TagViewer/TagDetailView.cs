/*
 * Wraps a TagDetails object so that displaying it shows its tag name; ToString reads TagName from
 * whatever the TagDetails property last set.
 */
using Joy.TagDefinition.Client.data;


namespace TagViewer
{
    public class TagDetailView
    {
        Joy.TagDefinition.Client.data.TagDetails _TagDetails;

        public Joy.TagDefinition.Client.data.TagDetails TagDetails
        {
            get { return _TagDetails; }
            set { _TagDetails = value; }

        }

        public override string ToString()
        {
            // Throws NullReferenceException if TagDetails was never set or was set to null.
            return _TagDetails.TagName;
        }
    }
}
