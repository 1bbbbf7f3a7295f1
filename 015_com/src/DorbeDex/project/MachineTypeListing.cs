/*
 * Declares an empty MachineTypeListing class in the project namespace, with no fields, methods or
 * behavior.
 */
using System.Xml.Serialization;
using System.Xml.Schema;
using System.ComponentModel.Design.Serialization;
using OrderedPropertyGrid;
using com.callevio.joy.can;
using com.callevio.joy.gui;
using com.callevio.joy.exception;
using com.callevio.joy.crypt;
using DorbeDex.gui;
using DorbeDex.converters;

namespace DorbeDex.project
{
    class MachineTypeListing
    {

    }
}
