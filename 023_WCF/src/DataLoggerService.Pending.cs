using System;
using System.Collections.Generic;
using Joy.TagDefinition;
using Joy.TagDefinition.Client.data;
using com.callevio.joy.can;
using com.callevio.joy.tag;
using com.callevio.joy.project;
using DorbeDex.can;

namespace WCF
{
    /// <summary>
    /// Contract operations that have no body in the service yet. Each throws until the issue that
    /// delivers it replaces it with its implementation.
    /// </summary>
    public partial class DataLoggerService
    {
    

    }
}
