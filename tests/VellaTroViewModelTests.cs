/*
 * Fills a document with two title block types, a text note type, a sheet, two sheet sets and two
 * export settings, then checks the lists and starting selections a new view model exposes. It also
 * checks that setting the folder path raises exactly one change notification, named after the
 * property.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using BelviVan;
using Xunit;

namespace VellaTro.Tests
{
    public class VellaTroViewModelTests
    {
        [Fact]
        public void ListsTheDocumentsChoicesInOrderAndStartsOnTheFirstOfEach()
        {
            var doc = new Document();
            var a1 = new FamilySymbol(doc, "A1 Title", BuiltInCategory.OST_TitleBlocks);
            new FamilySymbol(doc, "A3 Title", BuiltInCategory.OST_TitleBlocks);
            new TextNoteType(doc, "Label");
            // The sheet places a title block instance, which is not a title block type.
            var sheet = ViewSheet.Create(doc, a1.Id);
            // Set B is added before Set A, so the expected order below is creation order, not
            // alphabetical.
            new ViewSheetSet(doc, "Set B", sheet);
            new ViewSheetSet(doc, "Set A", sheet);
            new ExportDWGSettings(doc, "Setup 1", new DWGExportOptions());
            new ExportDWGSettings(doc, "Setup 2", new DWGExportOptions());

            var viewModel = new VellaTroViewModel(new UIDocument(doc));

            Assert.Equal(new[] { "Set B", "Set A" }, viewModel.SheetSetList);
            Assert.Equal(new[] { "A1 Title", "A3 Title" }, viewModel.TitleBlock);
            Assert.Equal(new[] { "Setup 1", "Setup 2" }, viewModel.SettingList);
            // "A3" matches no element name in the document, so the paper size default does not
            // come from the document.
            Assert.Equal(new[] { "Set B", "A1 Title", "Setup 1", "A3", "Please select a folder path!" },
                new[] { viewModel.SelectedSheetSet, viewModel.SelectedTB, viewModel.SelectedSL, viewModel.SelectedPS, viewModel.Pathx });
            Assert.True(viewModel.QuickOption);

            var changed = new List<string>();
            // Subscribing after construction keeps any notifications raised while the view model
            // was being built out of the list.
            viewModel.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);
            viewModel.Pathx = "/tmp/out";
            Assert.Equal(new[] { "Pathx" }, changed);
        }
    }
}
