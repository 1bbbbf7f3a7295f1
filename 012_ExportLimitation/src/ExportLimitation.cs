/*
 * Holds the sheet size limits of several office suites for export. Each viewer in the enum is
 * paired with a display label in one static list and with a row and column cap in a static
 * dictionary. Both collections cover all six enum members, and the Viewer of a list entry is the
 * key for its CellLimit.
 */
using System.Collections.Generic;

namespace com.callevio.joy.tag
{
    public class ExportLimitation
    {
        public enum DefaultOfficeViewer {
            OFFICE_2003,
            OFFICE_2007,
            OFFICE_2010,
            OPENOFFICE_2x,
            OPENOFFICE_3x,
            NONE
        };

        public struct ExportTypes
        {
            public DefaultOfficeViewer Viewer;
            public string ViewerText;

            public ExportTypes(DefaultOfficeViewer viewer, string text)
            {
                Viewer = viewer;
                ViewerText = text;
            }

            /// <summary>
            /// Returning the label means formatting the struct yields text such as "Office 2003".
            /// </summary>
            public override string ToString()
            {
                return ViewerText;
            }
        };

        public struct CellLimit
        {
            public int MaxRows;
            public int MaxColumns;

            public CellLimit(int rows, int columns)
            {
                MaxRows = rows;
                MaxColumns = columns;
            }
        };

        /// <summary>
        /// List order differs from enum order: NONE sits at index 0 here but has underlying value
        /// 5, so read Viewer rather than casting an index.
        /// </summary>
        public static readonly List<ExportTypes> KnownExportLimitationsText = new List<ExportTypes>() {
            new ExportTypes(DefaultOfficeViewer.NONE, "None"),
            new ExportTypes(DefaultOfficeViewer.OFFICE_2003, "Office 2003"),
            new ExportTypes(DefaultOfficeViewer.OFFICE_2007, "Office 2007"),
            new ExportTypes(DefaultOfficeViewer.OFFICE_2010, "Office 2010"),
            new ExportTypes(DefaultOfficeViewer.OPENOFFICE_2x, "OpenOffice 2.x"),
            new ExportTypes(DefaultOfficeViewer.OPENOFFICE_3x, "OpenOffice 3.x")
        };

        public static readonly Dictionary<DefaultOfficeViewer, CellLimit> KnowExportLimitations =
            new Dictionary<DefaultOfficeViewer, CellLimit>()
            {
                {DefaultOfficeViewer.NONE, new CellLimit(int.MaxValue, int.MaxValue)},
                {DefaultOfficeViewer.OFFICE_2003, new CellLimit(65536, 256)},
                {DefaultOfficeViewer.OFFICE_2007, new CellLimit(1048576, 16384)},
                {DefaultOfficeViewer.OFFICE_2010, new CellLimit(1048576, 16384)},
                {DefaultOfficeViewer.OPENOFFICE_2x, new CellLimit(65536, 256)},
                {DefaultOfficeViewer.OPENOFFICE_3x, new CellLimit(65536, 1024)}
            };
    }
}
