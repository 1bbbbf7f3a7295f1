// Stands in for Castle ActiveRecord's configuration sources: reads the NHibernate settings of an
// ActiveRecord file (castlefig.xml: <activerecord><config><add key=".." value=".."/></config>).
using System.Collections.Generic;
using System.Xml;

namespace Castle.ActiveRecord.Framework
{
    public interface IConfigurationSource
    {
        IDictionary<string, string> Properties { get; }
    }

    public interface ISessionFactoryHolder
    {
        NHibernate.ISessionFactory GetSessionFactory(System.Type type);
    }
}

namespace Castle.ActiveRecord.Framework.Config
{
    public class XmlConfigurationSource : IConfigurationSource
    {
        private readonly Dictionary<string, string> properties = new Dictionary<string, string>();

        public XmlConfigurationSource(string xmlFileName)
        {
            var doc = new XmlDocument();
            doc.Load(xmlFileName);
            // Only the first config element is read, unlike Castle, which can take one per
            // database type.
            XmlNode config = doc.SelectSingleNode("/activerecord/config");
            foreach (XmlElement add in config.SelectNodes("add"))
            {
                string key = add.GetAttribute("key");
                if (key.StartsWith("hibernate.")) key = key.Substring("hibernate.".Length);
                properties[key] = add.GetAttribute("value");
            }
        }

        public IDictionary<string, string> Properties { get { return properties; } }
    }
}
