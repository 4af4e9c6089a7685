/*
 * Runs the two DWG export paths and the viewport name point against the in-memory document,
 * reading back the text file that the stub Export writes. xUnit builds a new instance for each
 * test, so every test gets its own document and its own random temp folder.
 */
using System.IO;
using Autodesk.Revit.DB;
using BelviVan;
using Xunit;

namespace VellaTro.Tests
{
    public class ModelTests
    {
        private readonly Document doc = new Document();
        private readonly string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

        private ViewSheet NewSheet()
        {
            return ViewSheet.Create(doc, new FamilySymbol(doc, "A3 Title", BuiltInCategory.OST_TitleBlocks).Id);
        }

        [Fact]
        public void QuickOptionExportsTheOneSheetWithFixedOptions()
        {
            var sheet = NewSheet();

            new ExportDWGoption(doc, sheet.Id, folder, "combined");

            // One id in the views line means only the given sheet was exported; the other four
            // values are the quick option's own settings.
            Assert.Equal(new[] { "views: " + sheet.Id, "MergedViews: True", "FileVersion: R2018", "HideReferencePlane: True", "HideScopeBox: True" },
                File.ReadAllLines(Path.Combine(folder, "combined.dwg")));
        }

        [Fact]
        public void SavedSettingExportsTheOneSheetWithItsOwnOptions()
        {
            var sheet = NewSheet();
            var setting = new ExportDWGSettings(doc, "Setup", new DWGExportOptions { HideScopeBox = true });

            new DWGexportSetting(setting, doc, sheet.Id, folder, "combined");

            // The setting set only HideScopeBox, so MergedViews and HideReferencePlane stay false,
            // and FileVersion shows R2018 because that is the enum's default and only member.
            Assert.Equal(new[] { "views: " + sheet.Id, "MergedViews: False", "FileVersion: R2018", "HideReferencePlane: False", "HideScopeBox: True" },
                File.ReadAllLines(Path.Combine(folder, "combined.dwg")));
        }

        [Fact]
        public void ViewportNamePointIsTheOutlineMinimumInTheSheetPlane()
        {
            var view = new View(doc, "Plan", ViewType.FloorPlan, 1, 0.5);
            var viewport = Viewport.Create(doc, NewSheet().Id, view.Id, new XYZ(2, 1, 0.5));

            var point = new ViewPortNamePoint().NamePoint(viewport);

            // The viewport box is 1 by 0.5 centred on (2, 1, 0.5), so its minimum is (1.5, 0.75,
            // 0.5); the expected Z of 0 shows the point is dropped to the sheet plane.
            Assert.Equal((1.5, 0.75, 0.0), (point.X, point.Y, point.Z));
        }
    }
}
