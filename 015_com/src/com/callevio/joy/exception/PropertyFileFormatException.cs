/*
 * Exception for badly formed property files, raised as an XmlSchemaException carrying the given
 * message.
 */
namespace com.callevio.joy.exception {
	public class PropertyFileFormatException : System.Xml.Schema.XmlSchemaException{
		public PropertyFileFormatException(string msg):base(msg) {
		}
	}
}
