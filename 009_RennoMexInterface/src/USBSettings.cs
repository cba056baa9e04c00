/*
 * XML-serialized settings for the USB interface, kept in InterfaceUSB.Xml under Path.
 */
using System.Xml.Serialization;

namespace RennoMex.Interface
{
    [XmlRoot("XmlDocRoot")]
    public class USBSettings : InterfaceSettings	
    {

        public int Dummy { get { return 0; } set { } }

        public USBSettings()
        {
            this.FileName = Path + "\\InterfaceUSB.Xml";
        }
    }
}
