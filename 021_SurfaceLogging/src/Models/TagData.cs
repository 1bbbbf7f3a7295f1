using Joy.TagDefinition;

namespace SurfaceLogging.Models
{
   /// <summary>
   /// Holds one tag's latest value together with its definition.
   /// </summary>
   public class TagData
    {
        /// <summary>
        /// Gets name of the tag
        /// </summary>
        public string TagName { get; set; }

        /// <summary>
        /// Gets value of the tag
        /// </summary>
        public object TagValue { get; set; }

        /// <summary>
        /// Gets if the tag received has been changed since a program
        /// startup or since last read operation
        /// </summary>
        public bool TagChanged { get; set; }

        /// <summary>
        /// Gets the TagVariable of the Tag
        /// </summary> 
        public TagVariable TagVariables { get; set; }

    }
}
