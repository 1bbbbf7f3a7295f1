/*
 * Holds a name, version and description; the two-argument constructor chains to the three-argument
 * one and passes an empty description, so Description is never left null by construction.
 */
namespace ServiceConfigTool
{
    public class AboutModel
    {
        public AboutModel(string name, string version, string description)
        {
            Name = name;
            Description = description;
            Version = version;
        }

        public AboutModel(string name, string version) : this(name, version, string.Empty)
        {
           
        }

        public string Name { get; set; }

        public string Version { get; set; }
    
        public string Description { get; set; }
    }
}
