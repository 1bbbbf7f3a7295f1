/*
 * Serializable input for a new script test: its name, parameter line and contents, all as strings.
 */
using System;

namespace DiagnosticSharedModels.Objects
{
    [Serializable]
    public class NewScriptTest
    {
        public String Name { get; set; }

        public String ParameterLine { get; set; }

        public String Contents { get; set; }
    }
}
