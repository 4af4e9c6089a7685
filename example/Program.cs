/*
 * Builds an in-memory document holding a title block type, a text note type, one DWG export
 * setting, two sheets with plan, 3D and schedule placements, and a sheet set over both sheets. It
 * then wraps the document in a UIDocument, UIApplication and ExternalCommandData and runs
 * VellaTroCmd.Execute the way Revit would, printing the result and any message the command hands
 * back.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using BelviVan;

namespace VellaTro.Example
{
    /// <summary>
    /// Does the host's part: fills a stand-in document and calls the command as Revit would.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            var doc = new Document();
            var titleBlock = new FamilySymbol(doc, "A3 Title Block", BuiltInCategory.OST_TitleBlocks);
            new TextNoteType(doc, "2.5mm Arial");
            new ExportDWGSettings(doc, "Layers AIA", new DWGExportOptions { MergedViews = true, FileVersion = ACADVersion.R2018 });

            var ground = ViewSheet.Create(doc, titleBlock.Id);
            ground.SheetNumber = "A101";
            ground.Name = "Ground Floor";
            var first = ViewSheet.Create(doc, titleBlock.Id);
            first.SheetNumber = "A102";
            first.Name = "First Floor";
            // Viewports are centred on the point, so this 1.0 by 0.6 view spans (0.1, 0.2) to
            // (1.1, 0.8) on the sheet.
            Viewport.Create(doc, ground.Id, new View(doc, "Level 0", ViewType.FloorPlan, 1.0, 0.6).Id, new XYZ(0.6, 0.5, 0));
            Viewport.Create(doc, first.Id, new View(doc, "Level 1", ViewType.FloorPlan, 1.0, 0.6).Id, new XYZ(0.6, 0.5, 0));
            Viewport.Create(doc, first.Id, new View(doc, "Axonometric", ViewType.ThreeD, 0.25, 0.25).Id, new XYZ(1.2, 0.7, 0));
            ScheduleSheetInstance.Create(doc, ground.Id, new ViewSchedule(doc, "Door Schedule", 0.25, 0.2).Id, new XYZ(1.2, 0.75, 0));
            // The set lists the sheets themselves, since ViewSheet derives from View.
            new ViewSheetSet(doc, "Floor Plans", ground, first);

            var data = new ExternalCommandData(new UIApplication(new UIDocument(doc)));
            // Starts empty so that the printout shows only what the command writes through the ref
            // parameter.
            string message = "";
            Result result = new VellaTroCmd().Execute(data, ref message, new ElementSet());
            Console.WriteLine("Result: " + result + ", message: " + message);
        }
    }
}
