using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace BelviVan
{
/// <summary>
/// This section exports a view or sheet to DWG with fixed quick export options
/// </summary>

    public class ExportDWGoption
    {
        /// <summary>
        /// The export runs inside the constructor, so creating the object performs it. Each call
        /// exports exactly one view or sheet as dwgname into folder.
        /// </summary>
        public ExportDWGoption(Document Doc, ElementId viewsheet, string folder, string dwgname)
        {

            // The options are fixed: views merged into one file, AutoCAD 2018 format, and
            // reference planes and scope boxes hidden.
            DWGExportOptions DwgOption = new DWGExportOptions
            {
                MergedViews = true,
                FileVersion = ACADVersion.R2018,
                HideReferencePlane = true,
                HideScopeBox = true
            };

            ICollection<ElementId> views = new List<ElementId>();
            views.Add(viewsheet);
            Doc.Export(folder, dwgname, views, DwgOption);

        }

    }
    /// <summary>
    /// This section exports a view or sheet to DWG using the options of a saved export setting
    /// </summary>

    public class DWGexportSetting
    {
        public DWGexportSetting(ExportDWGSettings settings, Document Doc, ElementId viewsheet, string folder, string dwgname)
        {
            // This is the same single-element export as the quick path, but every option comes
            // from the saved setting instead.
            DWGExportOptions DwgOption = settings.GetDWGExportOptions();
            ICollection<ElementId> views = new List<ElementId>();
            views.Add(viewsheet);
            Doc.Export(folder, dwgname, views, DwgOption);

        }

    }
    /// <summary>
    /// This section defines the minimum point of a viewport's box outline
    /// </summary>
    /// <returns>minimum point of the viewport's box outline with Z set to 0</returns>
    public class ViewPortNamePoint
    {
        public XYZ NamePoint(Viewport viewPort)
        {
            // Z is dropped so the point lies in the sheet plane; for example (1.2, 0.8, 0.5)
            // becomes (1.2, 0.8, 0).
            XYZ viewPortBNDMin = viewPort.GetBoxOutline().MinimumPoint;
            return new XYZ(viewPortBNDMin.X, viewPortBNDMin.Y, 0);

        }
    }

}
