/*
 * Gathers the document's sheet sets, title block types and saved DWG export settings into name
 * lists for binding, and starts each selection at the first name, or null when that list is empty.
 * Each name list is built in the same order as the element list beside it, so index i in one
 * matches index i in the other. Only Pathx and Percent raise change notifications.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
namespace BelviVan
{
    public class VellaTroViewModel : ViewModelBase
    {
        public UIDocument UiDoc;
        public Document Doc;
        public List<string> SheetSetList { get; set; } = new List<string>();
        public List<ViewSheetSet> viewSheetSets;
        public List<FamilySymbol> titleblockList;
        public List<ExportDWGSettings> exportDWGoptions;
        public VellaTroViewModel(UIDocument uiDoc)
        {
            UiDoc = uiDoc;
            Doc = UiDoc.Document;
            viewSheetSets = new FilteredElementCollector(Doc).OfClass(typeof(ViewSheetSet)).Cast<ViewSheetSet>().ToList();
            // Names are added in collector order, which keeps SheetSetList aligned index for index
            // with viewSheetSets.
            foreach (ViewSheetSet viewSheet in viewSheetSets)
            {
                string sheetName = viewSheet.Name;
                SheetSetList.Add(sheetName);

            }
            SelectedSheetSet = SheetSetList.FirstOrDefault();
            PaperSize = new List<string>()
            { "A1",
              "A2",
              "A3"
            };
            // Index 2 is "A3", so A3 is the default paper size.
            SelectedPS = PaperSize[2];
            // Pathx starts as a prompt message rather than a folder path, and stays that way until
            // it is reassigned.
            Pathx = "Please select a folder path!";
            // Cast<FamilySymbol> expects every title block element type to be a FamilySymbol, and
            // any other type throws InvalidCastException during ToList.
            titleblockList = new FilteredElementCollector(Doc)
               .OfCategory(BuiltInCategory.OST_TitleBlocks)
               .WhereElementIsElementType()
               .Cast<FamilySymbol>()
               .ToList();

            TitleBlock = titleblockList.Select(f => f.Name).ToList();
            SelectedTB = TitleBlock.FirstOrDefault();
            DwgName = "Export DWG Filename";
            // Create lists Autodesk.Revit.DB.ExportDWGSettings avaialable in Doc
            exportDWGoptions = new FilteredElementCollector(Doc)
               .OfClass(typeof(ExportDWGSettings))
               .Cast<ExportDWGSettings>()
               .ToList();

            SettingList = exportDWGoptions.Select(settings => settings.Name).ToList();
            SelectedSL = SettingList.FirstOrDefault();
            QuickOption = true;
        }
        public List<string> TitleBlock { get; set; }
        public List<string> PaperSize { get; set; }
        public List<string> SettingList { get; set; }
        public string SelectedSheetSet { get; set; }
        public string SelectedPS { get; set; }
        public string SelectedSL { get; set; }
        public string DwgName { get; set; }
        public bool QuickOption { get; set; }
        private double _percent;
        private string _pathx;
        public string Pathx
        {
            get { return _pathx; }
            set
            {
                _pathx = value;
                OnPropertyChanged("Pathx");
            }
        }
        public string SelectedTB { get; set; }
        /// <summary>
        /// Percent notifies on every set, even when the value is unchanged, so bindings see each
        /// assignment.
        /// </summary>
        public double Percent
        {
            get { return _percent; }
            set
            {
                _percent = value;
                OnPropertyChanged("Percent");
            }

        }



    }




}
